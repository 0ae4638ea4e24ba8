using Newtonsoft.Json.Linq;

namespace Slack.Utils
{
	/// <summary>
	/// Represents the result of a slack API call.
	/// </summary>
	/// <remarks>
	/// On a slack api call, the server MIGHT (see https://api.slack.com/types) return a json response containing an "ok" field (yes= true/ no=false). The
	/// content field is the json as an object or null if the api call doesn't return any json content. The success field is equal to the status code for
	/// the call (200s are true, others are false).
	/// </remarks>
	internal struct SlackResponse
	{
		public bool Success { get; }
		public JObject Content { get; }

		public SlackResponse(bool success, JObject content)
		{
			Success = success;
			Content = content;
		}
	}
}
