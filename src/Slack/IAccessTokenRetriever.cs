/*
 * Asynchronously returns an access token string for a workspace Id, and can be cancelled.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Slack
{
    interface IAccessTokenRetriever
    {
        Task<string> GetAccessTokenForWorkspaceAsync(string workspaceId, CancellationToken token);
    }
}
