using System;
using System.Windows;
using System.Windows.Interop;
using static OutputUtils.ExtensionMethods;

namespace OutputCommon.UI
{
    /// <summary>
    /// Base class to be used that will display the given <see cref="CommonPluginDialogContent"/> as a <see cref="Window"/> inside the
    /// <see cref="CommonPluginDialog"/>.
    /// -AND-
    /// Facilitates proper theme-styled display of any output plugin resources.
    /// <para>
    /// Using <see cref="CommonPluginDialog"/> along with a <see cref="CommonPluginDialogContent"/> and its resources
    /// will ensure the output plugin developer has proper theme-capturing resources available to place on their UI.
    /// </para>
    /// <note type="implement">
    ///     <para>Implements the <see cref="Window"/> interface.</para>
    ///     <para>Implements the <see cref="CommonPluginDialogViewModel"/> viewmodel.</para>
    /// </note>
    /// </summary>
    public partial class CommonPluginDialog : Window
    {

        /// <summary>
        /// Constructor for the <see cref="CommonPluginDialog"/> with the specified content.
        /// </summary>
        /// <param name="content">Content your viewmodel will fill in.</param>
        public CommonPluginDialog(CommonPluginDialogContent content)
        {
            InitializeComponent();

            // Set the CommonPluginDialogContent to the CommonPluginDialog's content
            CommonPluginDialogContent.Content = content;

            // Set the ViewModel to the CommonPluginDialogViewModel
            ViewModel = content.ViewModel;

            // Add any/all resources that were added (and exist) in the <see cref="CommonPluginDialogContent"/> to the resources hosted in the <see cref="CommonPluginDialog"/>
            Resources.MergedDictionaries.AddRange(content.AdditionalResourceDictionaries);
           
            // Hook up any <see cref="CommonPluginDialog"/> specific things like the window to foreground, such as being brought forward above other applications (if needed)
            if (DataContext is IRequestWindowOperation commonPluginDialogViewModel)
            {
                commonPluginDialogViewModel.RequestForeground += OnRequestForeground;
                // Setting DialogResult closes a window opened with ShowDialog. It throws if the
                // window was shown without ShowDialog.
                commonPluginDialogViewModel.RequestClose += (result) =>
                {
                    DialogResult = result;
                };
            }
        }

        /// <summary>
        /// Brings the current <see cref="CommonPluginDialog"/> window to the foreground and activate.
        /// <note type="remarks">Helpful for re-enforcing maintaining focus above other applications, such as SnagIt C++ Editor and Capture windows.</note>
        /// </summary>
        private void OnRequestForeground()
        {
            this.ForegroundAndActivate();
        }

        /// <summary>
        /// The <see cref="CommonPluginDialog"/> content's view-model.
        /// </summary>
        public CommonPluginDialogViewModel ViewModel
        {
            get
            {
                return DataContext as CommonPluginDialogViewModel;
            }

            set
            {
                DataContext = value;
            }
        }

        /// <summary>
        /// Shows the <see cref="CommonPluginDialog"/> as a modal dialog above the owner window that was provided.
        /// </summary>
        /// <param name="content">The <see cref="CommonPluginDialogContent"/> view/control/"content" to be displayed letting the developer provide the content specific to their feature as it applies to their viewmodel.</param>
        /// <param name="ownerHwnd">The IntPtr to the parent window that will ensure focus management/activation is captured.</param>
        /// <returns><see cref="bool"/> Whether the modal is a success (True) or cancelled (False)</returns>
        public static bool? ShowCommonPluginDialog(CommonPluginDialogContent content, IntPtr ownerHwnd)
        {
            // The call blocks until the dialog closes. A null result means the window was closed
            // some other way than through a button.
            var newModal = CreateCommonPluginDialog(content, ownerHwnd);
            
            // Show modal and return result
            return newModal.ShowDialog();
        }

        private static CommonPluginDialog CreateCommonPluginDialog(CommonPluginDialogContent content, IntPtr ownerHwnd, bool showInTaskbar = false, WindowStartupLocation windowStartupLocation = WindowStartupLocation.CenterOwner)
        {
            // The flag is true when there is no WPF application or main window, as in a native
            // host. In that case the native handle ownerHwnd becomes the owner.
            var isValidParentWindowHandle = (Application.Current?.MainWindow == null);

            // Create the new window with the given content
            var newModal = new CommonPluginDialog(content)
            {
                ShowInTaskbar = showInTaskbar,
                WindowStartupLocation = windowStartupLocation
            };

            // Without a WPF main window, use the given window handle as the owner
            if (isValidParentWindowHandle)
            {
                // Set the WPF Window's owner-hwnd through the use of the WindowInteropHelper class
                new WindowInteropHelper(newModal).Owner = ownerHwnd;
            }
            else
            {
                // The application has a WPF main window, so use it as the owner.
                newModal.Owner = Application.Current.MainWindow;
            }

            return newModal;
        }
    }

}
