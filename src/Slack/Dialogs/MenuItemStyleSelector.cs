using System.Windows;
using System.Windows.Controls;

namespace Slack.Dialogs
{
    // This class is somewhat naive but it gets the job done in this instance
    sealed class MenuItemStyleSelector : StyleSelector
    {
        const string _separatorStyleResourceName = "SeparatorStyle";
        const string _menuItemStyleResourceName = "DropdownMenuItemStyle";

        /// <summary>
        /// Null items get the separator style and all others the dropdown item style; both names
        /// must exist as resources visible to the container.
        /// </summary>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            return item != null ?
                ((FrameworkElement)container).FindResource(_menuItemStyleResourceName) as Style
                : ((FrameworkElement)container).FindResource(_separatorStyleResourceName) as Style;
        }
    }
}
