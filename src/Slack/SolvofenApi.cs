/*
 * Talks to a backend web service for the signed-in user to list, link and unlink Slack workspaces,
 * and to fetch a workspace's Slack user token for ChannelProvider. Each request first calls
 * AuthenticateClient to put the user's bearer token on the shared client, then goes through
 * WebRequestRetryer with a local factory that starts the HTTP call. Linking takes two steps:
 * BeginLinkNewWorkspace opens the authorization URL in the default handler, and the result arrives
 * later as a protocol string. OnProtocolStringReceived checks that string, posts it back and
 * announces the new workspace through NewWorkspaceLinked. Failures come back as null, false or an
 * empty string rather than as exceptions.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OutputUtils;
using Routines.Utils;
using Slack.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using TechSmith.ExtensibilityFramework.Plugins;

namespace Slack
{
	internal sealed class SolvofenApi : IAccessTokenRetriever
	{
		public SolvofenApi(
			string clientName,
			ISignInContext<OAuthAuthenticationInfo> signInContext,
			IProtocolContext protocolContext,
			WebRequestRetryer webRequestRetryer,
			IHttpClient client = null)
		{
			_clientName = clientName;

			_signInContext = signInContext;
			_webRequestRetryer = webRequestRetryer;

			_client = client ?? new HttpClientWrapper();
			protocolContext.ProtocolStringReceived += OnProtocolStringReceived;
		}

		public event EventHandler<NewWorkspaceEventArgs> NewWorkspaceLinked;

		public async Task<List<LinkedWorkspace>> GetLinkedWorkspacesAsync(CancellationToken token)
		{
			AuthenticateClient();

			using (HttpResponseMessage response = await _webRequestRetryer.DoRequestAsync(createRequest, token).ConfigureAwait(false))
			{
				// A null response and a non-success status both yield null, so callers cannot tell
				// these two cases apart.
				if (response?.IsSuccessStatusCode != true) return null;
				
				string responseBody = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				return JsonConvert.DeserializeObject<List<LinkedWorkspace>>(responseBody);
			}

			Task<HttpResponseMessage> createRequest()
			{
				return _client.GetAsync(Endpoints.LinkedWorkspaces, token);
			}
		}

		public void BeginLinkNewWorkspace()
		{
			string url = Endpoints.GetAuthUrl(_clientName);
			Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
		}

		public async Task<bool> UnlinkWorkspaceAsync(string workspaceId, CancellationToken token)
		{
			AuthenticateClient();

			using (HttpResponseMessage response = await _webRequestRetryer.DoRequestAsync(createRequest, token).ConfigureAwait(false))
			{
				// A null response from the retryer counts as failure.
				return response?.IsSuccessStatusCode ?? false;
			}

			Task<HttpResponseMessage> createRequest()
				{
					return _client.DeleteAsync(Endpoints.GetWorkspaceEndpoint(workspaceId), token);
				}
		}

		/// <summary>
		/// Runs with CancellationToken.None, so the link request is not tied to the lifetime of any
		/// dialog.
		/// </summary>
		private async void OnProtocolStringReceived(object sender, ProtocolEventArgs e)
		{
			var uri = new Uri(e.ProtocolString);
			if (!VerifyProtocolUri(uri)) { return; }

			System.Collections.Specialized.NameValueCollection parameters = HttpUtility.ParseQueryString(uri.Query);
			string linkingToken = parameters.Get("slacklinkingtoken");
			string workspaceId = parameters.Get("slackteamid");
			// Both the linking token and the team id are required; the team name is read only
			// after the post succeeds and may be null.
			if (string.IsNullOrEmpty(linkingToken) || string.IsNullOrEmpty(workspaceId)) { return; }

			AuthenticateClient();

			var body = new JObject
			{
				["slackLinkingToken"] = linkingToken,
				["slackWorkspaceId"] = workspaceId
			};
			var content = new StringContent(body.ToString(Formatting.None), Encoding.UTF8, "application/json");
			using (HttpResponseMessage response = await _webRequestRetryer.DoRequestAsync(createRequest, CancellationToken.None).ConfigureAwait(false))
			{
				if (response?.IsSuccessStatusCode != true) return;

				string workspaceName = parameters.Get("slackteamname");
				var newWorkspace = new LinkedWorkspace { Name = workspaceName, Id = workspaceId };
				NewWorkspaceLinked?.Invoke(this, new NewWorkspaceEventArgs(newWorkspace));
			}

			Task<HttpResponseMessage> createRequest()
			{
				return _client.PostAsync(Endpoints.LinkedWorkspaces, content, CancellationToken.None);
			}
		}

		private static bool VerifyProtocolUri(Uri protocolUri)
		{
			// Matches host plus path, ignoring case and trailing slashes. For example, a URI with
			// host v1 and path /linkaccount/ gives v1/linkaccount/, which trims to a match.
			return (protocolUri.Host + protocolUri.AbsolutePath).TrimEnd('/').Equals("v1/linkaccount", StringComparison.OrdinalIgnoreCase);
		}

		public async Task<string> GetAccessTokenForWorkspaceAsync(string workspaceId, CancellationToken token)
		{
			AuthenticateClient();

			using (HttpResponseMessage response = await _webRequestRetryer.DoRequestAsync(createRequest, token).ConfigureAwait(false))
			{
				// ChannelProvider checks for this empty string and ends its refresh when it sees
				// it.
				if (response?.IsSuccessStatusCode != true) return string.Empty;

				string responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				var deserializedAccessToken = JsonConvert.DeserializeObject<JObject>(responseContent);
				return deserializedAccessToken.Value<string>("slackWorkSpaceUserToken");
			}

			Task<HttpResponseMessage> createRequest()
			{
				return _client.GetAsync(Endpoints.GetWorkspaceEndpoint(workspaceId), token);
			}
		}

		private void AuthenticateClient()
		{
			// The decrypted characters are cleared once the header string is built. The header
			// keeps its own string and stays on the shared client for every later request.
			char[] decryptedSignInToken = _signInContext.GetAuthenticationInfo().AccessToken.GetDecryptedCredential();
			_client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", new string(decryptedSignInToken));
			SecureCredential.ClearDecryptedCredential(decryptedSignInToken);
		}

		private readonly string _clientName;

		private readonly ISignInContext<OAuthAuthenticationInfo> _signInContext;
		private readonly WebRequestRetryer _webRequestRetryer;
		private readonly IHttpClient _client;
	}
}
