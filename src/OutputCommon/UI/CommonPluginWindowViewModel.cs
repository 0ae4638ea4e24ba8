using System;
using WPFCommonViewModel.Command;
using WPFCommonViewModel.ViewModel;

namespace OutputCommon.UI
{
    /// <summary>
    /// View-model for the <see cref="CommonPluginWindow"/> and <see cref="CommonPluginWindowContent"/> UI.
    /// </summary>
    public class CommonPluginWindowViewModel : ViewModelBase, IRequestWindowOperation
    {
        #region Window-specific fields/properties

        /// <summary>
        /// Bindable button command that will execute the private PrimaryButtonHandler if the private PrimaryButtonIsEnabled returns true.
        /// </summary>
        public RelayCommand PrimaryButtonCommand { get; private set; }

        /// <summary>
        /// Bindable button command that will execute the private SecondaryButtonHandler if the private SecondaryButtonIsEnabled returns true.
        /// </summary>
        public RelayCommand SecondaryButtonCommand { get; private set; }

        /// <summary>
        /// Backing field of <see cref="PrimaryButtonText"/>.
        /// </summary>
        private string _PrimaryButtonText;

        /// <summary>
        /// Backing field of <see cref="SecondaryButtonText"/>.
        /// </summary>
        private string _SecondaryButtonText;
        #endregion

        /// <summary>
        /// Default Constructor for the <see cref="CommonPluginWindowViewModel"/>
        /// </summary>
        public CommonPluginWindowViewModel()
        {
            // The enable checks are virtual and are picked up by the commands created here, so
            // subclasses can override them.
            PrimaryButtonCommand = new RelayCommand(PrimaryButtonHandler, PrimaryButtonIsEnabled);
            SecondaryButtonCommand = new RelayCommand(SecondaryButtonHandler, SecondaryButtonIsEnabled);
        }

        #region IRequestWindowOperation

        /// <summary>
        /// An exposed <see cref="Action"/>, bound to by the <see cref="CommonPluginWindow"/>, that requests closing
        /// the CommonPluginWindow UI with the given dialog result.
        /// </summary>
        public event Action<bool> RequestClose;

        /// <summary>
        /// With no subscriber this does nothing.
        /// </summary>
        protected virtual void RequestCloseDialog(bool dialogResult)
        {
            RequestClose?.Invoke(dialogResult);
        }

        /// <summary>
        /// An exposed <see cref="Action"/>, bound to by the <see cref="CommonPluginWindow"/>, that requests bringing
        /// the CommonPluginWindow UI to the foreground and activating it.
        /// </summary>
        public event Action RequestForeground;

        protected virtual void RequestForegroundChange()
        {
            RequestForeground?.Invoke();
        }

        #endregion IRequestWindowOperation


        #region Window-specific properties
        /// <summary>
        /// Window Title of the PluginWindow.
        /// </summary>
        public string WindowTitle { get; set; }
        
        /// <summary>
        /// Flag indicating whether the <see cref="OutputCommon.UI.CommonPluginWindow"/> should display the Primary button or not.
        /// </summary>
        public bool ShowPrimaryActionButton { get; set; }

        /// <summary>
        /// Window Primary/Positive Button text.
        /// </summary>
        public string PrimaryButtonText
        {
            get { return _PrimaryButtonText; }
            set { SetProperty(ref _PrimaryButtonText, value); }
        }

        /// <summary>
        /// Primary Button Action Method, that can be overridden, where the developer can provide a <see cref="bool"/> method to assign and return
        /// 'true' or 'false' for the validation rule to run in the Plugin Window's Primary/Positive user action/command .
        /// </summary>
        /// <returns><see cref="bool"/> Whether the button should be enabled (True) or disabled (False).</returns>
        protected virtual bool PrimaryButtonIsEnabled()
        {
            return true;
        }

        /// <summary>
        /// Window Primary/Positive Button Handler called when the primary button is selected.
        /// </summary>
        protected virtual void PrimaryButtonHandler()
        {
            RequestCloseDialog(true);
        }

        /// <summary>
        /// Secondary Button Action Method, that can be overridden, where the developer can provide a <see cref="bool"/> method to assign and return
        /// 'true' or 'false' for the validation rule to run in the Plugin Window's Secondary/Negative user action/command .
        /// </summary>
        /// <returns><see cref="bool"/> Whether the button should be enabled (True) or disabled (False).</returns>
        protected virtual bool SecondaryButtonIsEnabled()
        {
            return true;
        }

        /// <summary>
        /// Flag indicating whether the <see cref="OutputCommon.UI.CommonPluginWindow"/> should display the Secondary button or not.
        /// </summary>
        public bool ShowSecondaryActionButton { get; set; }

        /// <summary>
        /// Window Secondary/Negative Button text.
        /// </summary>
        public string SecondaryButtonText
        {
            get { return _SecondaryButtonText; }
            set { SetProperty(ref _SecondaryButtonText, value); }
        }

        /// <summary>
        /// Window Secondary/Negative Button Handler called when the secondary button is selected.
        /// </summary>
        protected virtual void SecondaryButtonHandler()
        {
            // Passing false closes the window with a false result.
            RequestCloseDialog(false);
        }

        #endregion Window-specific properties
    }

}
