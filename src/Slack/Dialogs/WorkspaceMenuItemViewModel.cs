/*
 * Pairs a linked workspace with the command its menu entry runs when chosen. Both are fixed at
 * construction.
 */
using System.Windows.Input;

namespace Slack.Dialogs
{
    class WorkspaceMenuItemViewModel
    {
        public LinkedWorkspace Workspace { get; }
        public ICommand MenuItemSelectedCommand { get; }

        public WorkspaceMenuItemViewModel(LinkedWorkspace workspace, ICommand menuItemSelectedCommand)
        {
            Workspace = workspace;
            MenuItemSelectedCommand = menuItemSelectedCommand;
        }
    }
}
