/*
 * Drives SlackApi against FakeHttpClient with queued JSON answers. Covers channel and
 * direct-message lists, the channel check, the three-request upload and the last-error state. The
 * recorded requests show the URLs and form fields sent.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using OutputUtils;
using TechSmith.ExtensibilityFramework.Plugins.Output;
using Xunit;

namespace Slack.Tests
{
	public class SlackApiTests : System.IDisposable
	{
		/// <summary>
		/// Only the upload tests write this file. File.Delete does not throw for a missing file, so
		/// Dispose works after every test.
		/// </summary>
		private readonly string _path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		private readonly FakeHttpClient _client = new FakeHttpClient();
		private readonly SlackApi _api;

		public SlackApiTests()
		{
			_api = new SlackApi(new WebRequestRetryer(null, "title"), _client);
			// Every form below carries this token in its token field.
			_api.AuthenticateRequests("workspace-token");
		}

		public void Dispose() => File.Delete(_path);

		private static IEnumerable<string> Names(List<ChannelData> channels) => channels.Select(x => x.Name);

		[Fact]
		public async Task ChannelsArePublicThenPrivateByNameAcrossPages()
		{
			// The first next_cursor triggers a second request, and the empty one stops paging. The
			// archived channel and the is_member false channel are dropped. The rest come public
			// before private, each group by name.
			_client.Answer("""
				{"ok":true,"channels":[{"id":"C2","name":"beta"},{"id":"P1","name":"hidden","is_private":true},
				{"id":"C3","name":"old","is_archived":true}],"response_metadata":{"next_cursor":"page2"}}
				""").Answer("""
				{"ok":true,"channels":[{"id":"P2","name":"Aside","is_private":true},{"id":"C1","name":"Alpha"},
				{"id":"C4","name":"theirs","is_member":false}],"response_metadata":{"next_cursor":""}}
				""");

			var channels = await _api.GetChannelListAsync(CancellationToken.None);

			Assert.Equal(new[] { "Alpha", "beta", "Aside", "hidden" }, Names(channels));
			Assert.Equal(new[] { ChannelType.PublicChannel, ChannelType.PublicChannel, ChannelType.PrivateChannel, ChannelType.PrivateChannel },
				channels.Select(x => x.Type));
			var first = _client.Requests[0].Form;
			Assert.Equal(("workspace-token", "public_channel,private_channel", "true"), (first["token"], first["types"], first["exclude_archived"]));
			Assert.Equal("page2", _client.Requests[1].Form["cursor"]);
		}

		[Fact]
		public async Task AFailedPageGivesNoChannels()
		{
			// The second page answers ok false, so the whole result is null even though the first
			// page had a channel.
			_client.Answer("""{"ok":true,"channels":[{"id":"C1","name":"a"}],"response_metadata":{"next_cursor":"page2"}}""")
				.Answer("""{"ok":false,"error":"ratelimited"}""");

			Assert.Null(await _api.GetChannelListAsync(CancellationToken.None));
		}

		[Fact]
		public async Task DirectMessagesArePeopleByRealNameThenGroupsByPurpose()
		{
			// One-to-one names come from real_name in a users.list call. The group's name is its
			// purpose's @ handles joined by a comma. People sort by name before groups.
			_client.Answer("""
				{"ok":true,"channels":[{"id":"D1","is_im":true,"user":"U1"},
				{"id":"G1","is_mpim":true,"purpose":{"value":"Group messaging with: @ann @bob"}},
				{"id":"D2","is_im":true,"user":"U2"}]}
				""").Answer("""
				{"ok":true,"members":[{"id":"U1","profile":{"real_name":"Zoe Smith"}},{"id":"U2","profile":{"real_name":"Amy Jones"}}]}
				""");

			var messages = await _api.GetDirectMessageListAsync(CancellationToken.None);

			Assert.Equal(new[] { "Amy Jones", "Zoe Smith", "ann, bob" }, Names(messages));
			Assert.All(messages, x => Assert.Equal(ChannelType.InstantMessage, x.Type));
			Assert.Equal("im,mpim", _client.Requests[0].Form["types"]);
			Assert.Equal("https://slack.com/api/users.list", _client.Requests[1].Uri);
		}

		[Fact]
		public async Task UsersAreAskedForOnlyWhenThereIsAOneToOneMessage()
		{
			// With no is_im entry, users.list is never called. A purpose with no handles is used
			// as the name unchanged.
			_client.Answer("""
				{"ok":true,"channels":[{"id":"G1","is_mpim":true,"purpose":{"value":"with @ann @bob"}},
				{"id":"G2","is_mpim":true,"purpose":{"value":"Design review"}}]}
				""");

			var messages = await _api.GetDirectMessageListAsync(CancellationToken.None);

			Assert.Equal(new[] { "ann, bob", "Design review" }, Names(messages));
			Assert.Single(_client.Requests);
		}

		[Fact]
		public async Task ShareCheckFindsAChannelThatIsThereAndLeavesNoErrorForOneThatIsNot()
		{
			// channel_not_found gives false but records no error, so GetLastError stays false.
			_client.Answer("""{"ok":true,"channel":{"id":"C1","is_member":true}}""")
				.Answer("""{"ok":false,"error":"channel_not_found"}""");

			Assert.True(await _api.VerifyChannelExistsAsync(new ChannelData { Id = "C1" }));
			Assert.False(await _api.VerifyChannelExistsAsync(new ChannelData { Id = "C2" }));

			Assert.Equal("C2", _client.Requests[1].Form["channel"]);
			Assert.False(_api.GetLastError(out _));
		}

		private sealed class ProgressListener : IOutputListener
		{
			public List<int> Reported { get; } = new List<int>();

			public void ReportOutputProgress(int percentComplete, int stage) => Reported.Add(percentComplete);
		}

		private FileMetadata WriteFile(string content)
		{
			File.WriteAllText(_path, content);
			// FileSize is the string length, which matches the byte count for this ASCII text. It
			// is sent as length: 13 for "capture bytes".
			return new FileMetadata { FilePath = _path, FileSize = content.Length };
		}

		[Fact]
		public async Task UploadAsksForAUrlPostsTheFileThereAndCompletesIntoTheChannel()
		{
			FileMetadata file = WriteFile("capture bytes");
			// Answers for the three requests in order: the upload URL and file id, the file
			// server's reply to the posted bytes, and the completion call.
			_client.Answer("""{"ok":true,"upload_url":"https://files.example/upload/F1","file_id":"F1"}""")
				.Answer("OK")
				.Answer("""{"ok":true}""");
			var listener = new ProgressListener();

			Assert.True(await _api.SendFileAsync(file, "capture.png", "C1", "Look at this", listener, CancellationToken.None));

			var ask = _client.Requests[0];
			Assert.Equal("https://slack.com/api/files.getUploadURLExternal", ask.Uri);
			Assert.Equal(("workspace-token", "capture.png", "13"), (ask.Form["token"], ask.Form["filename"], ask.Form["length"]));
			Assert.Equal(("https://files.example/upload/F1", "capture bytes"), (_client.Requests[1].Uri, _client.Requests[1].Body));
			Assert.Equal(100, listener.Reported.Last());
			var complete = _client.Requests[2];
			Assert.Equal("https://slack.com/api/files.completeUploadExternal", complete.Uri);
			Assert.Equal(("C1", "Look at this"), (complete.Form["channel_id"], complete.Form["initial_comment"]));
			// The files field is JSON holding the id F1 from the first answer.
			Assert.Contains("\"id\":\"F1\"", complete.Form["files"]);
		}

		[Fact]
		public async Task AFailedUploadStepGivesFalseAndItsErrorOnce()
		{
			FileMetadata file = WriteFile("capture bytes");
			_client.Answer("""{"ok":true,"upload_url":"https://files.example/upload/F1","file_id":"F1"}""")
				.Answer("OK")
				.Answer("""{"ok":false,"error":"invalid_auth"}""");

			Assert.False(await _api.SendFileAsync(file, "capture.png", "C1", "", new ProgressListener(), CancellationToken.None));

			// GetLastError hands back the stored error once and clears it, so the next call is
			// false.
			Assert.True(_api.GetLastError(out string error));
			Assert.Equal("invalid_auth", error);
			Assert.False(_api.GetLastError(out _));
		}

		[Fact]
		public async Task AnUploadRefusedByTheFileServerStopsBeforeCompleting()
		{
			FileMetadata file = WriteFile("capture bytes");
			// The file server answers 500, so the upload stops after two requests and
			// completeUploadExternal is never sent.
			_client.Answer("""{"ok":true,"upload_url":"https://files.example/upload/F1","file_id":"F1"}""")
				.Fail(HttpStatusCode.InternalServerError);

			Assert.False(await _api.SendFileAsync(file, "capture.png", "C1", "", new ProgressListener(), CancellationToken.None));

			Assert.Equal(2, _client.Requests.Count);
		}
	}
}
