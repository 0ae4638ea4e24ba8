/*
 * Tests drive SolvofenApi through a fake HTTP client, which records requests and replays queued
 * answers or failures, and through a ProtocolContext that feeds it protocol strings. Each test
 * queues responses, then calls the API or delivers a string. It then checks the parsed result and
 * the recorded method, URI, Bearer header and body. Linking goes through an event, so that test
 * awaits the event.
 */
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using OutputUtils;
using TechSmith.ExtensibilityFramework.Plugins;
using Xunit;

namespace Slack.Tests
{
	public class SolvofenApiTests
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so the recorded requests and queued answers
		/// start empty every time.
		/// </summary>
		private readonly FakeHttpClient _client = new FakeHttpClient();
		private readonly ProtocolContext _protocolContext = new ProtocolContext();
		private readonly SolvofenApi _api;

		public SolvofenApiTests()
		{
			// The account token given here is the one later expected in the Bearer header.
			_api = new SolvofenApi("host", new SignInContext("account-token"), _protocolContext,
				new WebRequestRetryer(null, "title"), _client);
		}

		[Fact]
		public async Task LinkedWorkspacesAreAskedForWithTheAccountToken()
		{
			_client.Answer("""[{"slackWorkSpaceName":"Team One","slackWorkSpaceId":"T1"}]""");

			var workspaces = await _api.GetLinkedWorkspacesAsync(CancellationToken.None);

			var workspace = Assert.Single(workspaces);
			Assert.Equal(("Team One", "T1"), (workspace.Name, workspace.Id));
			Assert.Equal("Bearer account-token", _client.Requests[0].Authorization);
			Assert.Equal("https://slackapp.example/account/link", _client.Requests[0].Uri);
		}

		[Fact]
		public async Task FailedWorkspaceListGivesNull()
		{
			_client.Fail(HttpStatusCode.Unauthorized);

			Assert.Null(await _api.GetLinkedWorkspacesAsync(CancellationToken.None));
		}

		[Fact]
		public async Task LinkProtocolStringPostsTheLinkAndAnnouncesTheWorkspace()
		{
			_client.Answer("{}");
			// The event is bridged into a task so the test can await the workspace that the
			// handler announces.
			var linked = new TaskCompletionSource<LinkedWorkspace>();
			_api.NewWorkspaceLinked += (_, e) => linked.SetResult(e.Workspace);

			_protocolContext.Receive("host://v1/linkaccount?slacklinkingtoken=link-token&slackteamid=T9&slackteamname=Nine");

			// The timeout makes a missing event fail the test instead of hanging it.
			LinkedWorkspace workspace = await linked.Task.WaitAsync(System.TimeSpan.FromSeconds(10));
			Assert.Equal(("Nine", "T9"), (workspace.Name, workspace.Id));
			var request = Assert.Single(_client.Requests);
			Assert.Equal(HttpMethod.Post, request.Method);
			Assert.Equal("https://slackapp.example/account/link", request.Uri);
			// The team name from the string reaches the event but not the posted body.
			Assert.Equal("""{"slackLinkingToken":"link-token","slackWorkspaceId":"T9"}""", request.Body);
		}

		/// <summary>
		/// Each case fails one condition: a path other than linkaccount, a missing linking token,
		/// or a missing team id.
		/// </summary>
		[Theory]
		[InlineData("host://v1/signin?slacklinkingtoken=link-token&slackteamid=T9")]
		[InlineData("host://v1/linkaccount?slackteamid=T9")]
		[InlineData("host://v1/linkaccount?slacklinkingtoken=link-token")]
		public void OtherProtocolStringsPostNothing(string protocolString)
		{
			// Any raised event fails the test at once.
			_api.NewWorkspaceLinked += (_, _) => Assert.Fail("no workspace was linked");

			_protocolContext.Receive(protocolString);

			Assert.Empty(_client.Requests);
		}

		[Fact]
		public async Task UnlinkDeletesTheLinkAndSaysWhetherTheServiceAgreed()
		{
			// The first unlink meets the success and the second the 404, as the True then False
			// assertions show.
			_client.Answer("{}").Fail(HttpStatusCode.NotFound);

			Assert.True(await _api.UnlinkWorkspaceAsync("T1", CancellationToken.None));
			Assert.False(await _api.UnlinkWorkspaceAsync("T1", CancellationToken.None));

			Assert.Equal(HttpMethod.Delete, _client.Requests[0].Method);
			Assert.Equal("https://slackapp.example/account/link/T1", _client.Requests[0].Uri);
		}

		[Fact]
		public async Task WorkspaceTokenComesFromTheLinkOrIsEmpty()
		{
			_client.Answer("""{"slackWorkSpaceUserToken":"workspace-token"}""").Fail(HttpStatusCode.InternalServerError);

			Assert.Equal("workspace-token", await _api.GetAccessTokenForWorkspaceAsync("T1", CancellationToken.None));
			// A failed lookup yields an empty string, not null.
			Assert.Equal(string.Empty, await _api.GetAccessTokenForWorkspaceAsync("T1", CancellationToken.None));

			Assert.Equal("https://slackapp.example/account/link/T1", _client.Requests[0].Uri);
		}
	}
}
