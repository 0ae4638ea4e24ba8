/*
 * Carries one LinkedWorkspace to event handlers; the value is set once by the constructor and is
 * read-only after that.
 */
using System;

namespace Slack
{
    internal sealed class NewWorkspaceEventArgs : EventArgs
    {
        public LinkedWorkspace Workspace { get; }

        public NewWorkspaceEventArgs(LinkedWorkspace workspace)
        {
            Workspace = workspace;
        }
    }
}
