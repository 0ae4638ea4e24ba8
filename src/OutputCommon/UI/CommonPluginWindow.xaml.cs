using System.Windows;
using System.Windows.Interop;
using static OutputUtils.ExtensionMethods;

namespace OutputCommon.UI
{
    /// <summary>
    /// Window-based wrapper class used for displaying a <see cref="CommonPluginWindowContent"/> inside of the <see cref="CommonPluginWindow"/> control theme consistent
    /// with the parent DesktopApp that is running this Output plugin.
    /// </summary>
    public partial class CommonPluginWindow : Window
    {

        /// <summary>
        /// Constructor for the <see cref="CommonPluginWindow"/>
        /// </summary>
        /// <param name="content">The plugin-specific <see cref="CommonPluginWindowContent"/> to add to the OutputPlugin's <see cref="CommonPluginWindow"/> dialog to display/preview.</param>
        public CommonPluginWindow(CommonPluginWindowContent content)
        {
            InitializeComponent();

            CommonPluginWindowContent.Content = content;
            ViewModel = content.ViewModel;

            // Add any/all resources that were added in the <see cref="CommonPluginWindowContent"/> to the resources hosted in the <see cref="CommonPluginWindow"/>
            Resources.MergedDictionaries.AddRange(content.AdditionalResourceDictionaries);

            // Hook up any <see cref="CommonPluginWindow"/> specific things like window to foreground (as a result of capture run in the background)
            if (ViewModel is IRequestWindowOperation commonPluginWindowViewModel)
            {
                commonPluginWindowViewModel.RequestForeground += OnRequestForeground;
                commonPluginWindowViewModel.RequestClose += (result) =>
                {
                    // Setting DialogResult closes the window. It is only valid while the window is
                    // shown through ShowDialog.
                    DialogResult = result;
                };
            }
        }

        /// <summary>
        /// The <see cref="CommonPluginWindow"/> content's view-model.
        /// </summary>
        public CommonPluginWindowViewModel ViewModel
        {
            get
            {
                return DataContext as CommonPluginWindowViewModel;
            }

            set
            {
                DataContext = value;
            }
        }

        /// <summary>
        /// Brings the current <see cref="CommonPluginWindow"/> window to the foreground and activate.
        /// <note type="remarks">Helpful for re-enforcing maintaining focus above other applications, such as SnagIt C++ Editor and Capture windows.</note>
        /// </summary>
        private void OnRequestForeground()
        {
            this.ForegroundAndActivate();
        }

        /// <summary>
        /// Shows the given <see cref="MessageBoxContent"/> in a themed modal <see cref="CommonPluginWindow"/> owned by the application's main window, if there is one.
        /// </summary>
        /// <param name="content">The <see cref="MessageBoxContent"/> to be displayed.</param>
        /// <returns><see cref="bool"/> Whether the modal is a success (True) or cancelled (False)</returns>
        public static bool? ShowCommonPluginMessageBox(MessageBoxContent content)
        {
          
            // Create the new window with the given content
            CommonPluginWindow newWindow = new CommonPluginWindow(content)
            {
                Owner = Application.Current?.MainWindow,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };

            // Show modal and return result
            return newWindow.ShowDialog();
        }
    }

}
