/*
 * Collects the Slack Web API URLs for conversations, users and two-step external file uploads,
 * plus URLs on a separate linking service for linked workspaces and install authorization.
 */
namespace Slack
{
	public static class Endpoints
	{
		public const string Conversations = "https://slack.com/api/users.conversations";
		public const string ConversationsInfo = "https://slack.com/api/conversations.info";
		public const string UserList = "https://slack.com/api/users.list";

		public const string GetUploadUrl = "https://slack.com/api/files.getUploadURLExternal";
		public const string CompleteUpload = "https://slack.com/api/files.completeUploadExternal";

		private const string _solvofenRootEndpoint = "https://slackapp.example/";

		public const string LinkedWorkspaces = _solvofenRootEndpoint + "account/link";

		public static string GetWorkspaceEndpoint(string workspaceId) =>
			$"{_solvofenRootEndpoint}account/link/{workspaceId}";

		/// <summary>
		/// For clientName "X", the clientname query value becomes "X-linking".
		/// </summary>
		public static string GetAuthUrl(string clientName) =>
			$"{_solvofenRootEndpoint}slack/install?clientname={clientName}-linking";
	}
}
