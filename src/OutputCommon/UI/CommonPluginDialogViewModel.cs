using System;
using WPFCommonViewModel.Command;
using WPFCommonViewModel.ViewModel;

namespace OutputCommon.UI
{
    /// <summary>
    /// View-model for the <see cref="CommonPluginDialog"/> and <see cref="CommonPluginDialogContent"/> UI.
    /// </summary>
    public abstract class CommonPluginDialogViewModel : ViewModelBase, IRequestWindowOperation
    {
        #region Window-specific fields/properties

        /// <summary>
        /// Bindable button command that will execute the private PrimaryButtonHandler if the private PrimaryButtonIsEnabled returns true.
        /// </summary>
        public RelayCommand PrimaryButtonCommand { get; private set; }

        /// <summary>
        /// Bindable button command that will execute the private SecondaryButtonHandler; it is always enabled.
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
        /// Base class to be used that will setup the <see cref="CommonPluginDialogViewModel"/> with positive and negative action buttons (<see cref="PrimaryButtonCommand"/> and <see cref="SecondaryButtonCommand"/>).
        /// </summary>
        public CommonPluginDialogViewModel()
        {
            // Setup the commands used for the positive\primary yes or continue action buttons and negative\secondary no or quits.
            PrimaryButtonCommand = new RelayCommand(PrimaryButtonHandler, PrimaryButtonIsEnabled);
            // The secondary button can never be disabled in this class. Only the primary button's
            // enablement can be overridden.
            SecondaryButtonCommand = new RelayCommand(SecondaryButtonHandler, () => true);
        }

        #region IRequestWindowOperation

        /// <summary>
        /// An exposed <see cref="Action"/>, bound to by the <see cref="CommonPluginDialog"/>, that requests closing
        /// the CommonPluginDialog UI with the given dialog result.
        /// </summary>
        public event Action<bool> RequestClose;

        /// <summary>
        /// With no subscriber this does nothing. A view model used outside CommonPluginDialog
        /// therefore cannot close anything.
        /// </summary>
        protected virtual void RequestCloseDialog(bool dialogResult)
        {
            RequestClose?.Invoke(dialogResult);
        }

        /// <summary>
        /// An exposed <see cref="Action"/>, bound to by the <see cref="CommonPluginDialog"/>, that requests bringing
        /// the CommonPluginDialog UI to the foreground and activating it.
        /// </summary>
        public event Action RequestForeground;

        /// <summary>
        /// With no subscriber this does nothing.
        /// </summary>
        protected virtual void RequestForegroundChange()
        {
            RequestForeground?.Invoke();
        }

        #endregion IRequestWindowOperation


        #region Window-specific properties

        /// <summary>
        /// Window-specific Title of the <see cref="CommonPluginDialog"/> window.
        /// </summary>
        public string WindowTitle { get; set; }
        
        /// <summary>
        /// Window-specific Logo of the <see cref="CommonPluginDialog"/> window by means of a URL/URI.
        /// </summary>
        public virtual string LogoResource { get; set; }


        #region Button Action properties

        /// <summary>
        /// Window Primary/Positive Button text.
        /// </summary>
        public string PrimaryButtonText
        {
            get { return _PrimaryButtonText; }
            // SetProperty raises change notification, so the button text can change while the
            // dialog is open.
            set { SetProperty(ref _PrimaryButtonText, value); }
        }

        /// <summary>
        /// Method that must return a boolean that'll determine whether the primary button on the <see cref="CommonPluginDialog"/> is enabled.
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
            // Passing true makes the hosting window's DialogResult true.
            RequestCloseDialog(true);
        }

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
            // Passing false closes the dialog with a false result.
            RequestCloseDialog(false);
        }

        #endregion Button Action properties
        #endregion Window-specific properties
    }

}
