/*
 * Code-behind for a sharing window that restyles its share button when its enabled state changes,
 * moves focus to the message box once the channel drop-down closes, and lets keys toggle a
 * workspace menu item's submenu.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Slack.Dialogs
{
    internal partial class ShareDialog : Window
    {
        public ShareDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both styles are looked up in the window's own resources.
        /// </summary>
        private void OnShareButtonEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (ShareButton.IsEnabled)
            {
                ShareButton.Style = (Style)Resources["FlatActionButtonStyle"];
            }
            else
            {
                ShareButton.Style = (Style)Resources["FlatButtonStyle"];
            }
        }

        private void OnChannelComboBoxDropDownClosed(object sender, System.EventArgs e)
        {
            MessageTextBox.Focus();
        }

        private void OnWorkspaceMenuKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Space)
            {
                // Senders that are not menu items are ignored.
                var menuItem = sender as MenuItem;
                if (menuItem != null)
                {
                    // Toggling lets the same key both open and close the submenu.
                    menuItem.IsSubmenuOpen = !menuItem.IsSubmenuOpen;
                }
            }
        }
    }
}
