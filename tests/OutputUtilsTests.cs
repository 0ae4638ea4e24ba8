/*
 * Tests the preferences file round trip and reset, and the retry loop of WebRequestRetryer. The
 * file lives in a random folder under the temp path.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using OutputUtils;
using Xunit;

namespace Slack.Tests
{
	public class OutputUtilsTests : System.IDisposable
	{
		/// <summary>
		/// GetRandomFileName gives each test its own folder. Write creates that folder, and Dispose
		/// deletes it only when the file exists.
		/// </summary>
		private readonly string _path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "SlackSettings.xml");

		public void Dispose()
		{
			if (File.Exists(_path))
			{
				Directory.Delete(Path.GetDirectoryName(_path), recursive: true);
			}
		}

		[Fact]
		public void PreferencesKeepTheChoicesButNotTheMessageOrTheToken()
		{
			var manager = new PreferencesManager<Preferences>(_path);
			manager.Preferences.SelectedWorkspace = new LinkedWorkspace { Name = "Team", Id = "T1", AccessToken = "secret" };
			manager.Preferences.SelectedChannel = new ChannelData { Id = "C1", Name = "general" };
			manager.Preferences.DestinationType = SlackDestinationType.DirectMessage;
			manager.Preferences.Message = "hello";

			Assert.True(manager.Write());

			Preferences read = new PreferencesManager<Preferences>(_path).Preferences;
			// The token comes back null and never appears in the file, and the message comes back
			// null, so both are left out of the XML.
			Assert.Equal(("Team", "T1", null), (read.SelectedWorkspace.Name, read.SelectedWorkspace.Id, read.SelectedWorkspace.AccessToken));
			Assert.Equal(("C1", "general"), (read.SelectedChannel.Id, read.SelectedChannel.Name));
			Assert.Equal(SlackDestinationType.DirectMessage, read.DestinationType);
			Assert.Null(read.Message);
			Assert.DoesNotContain("secret", File.ReadAllText(_path));
		}

		[Fact]
		public void ResetPreferencesClearsTheSavedChoices()
		{
			var manager = new PreferencesManager<Preferences>(_path);
			manager.Preferences.SelectedWorkspace = new LinkedWorkspace { Name = "Team", Id = "T1" };
			manager.Write();

			// ResetPreferences also writes, so a second manager reading the same path finds no
			// workspace either.
			manager.ResetPreferences();

			Assert.Null(manager.Preferences.SelectedWorkspace);
			Assert.Null(new PreferencesManager<Preferences>(_path).Preferences.SelectedWorkspace);
		}

		[Fact]
		public async Task RetryerTriesAgainWhenTheServerCannotBeReached()
		{
			// The first attempt throws and is retried after 1 second (RetryDelay times attempt 1).
			// The 202 answer is returned as is, without a status check.
			var client = new FakeHttpClient().Throw(new HttpRequestException("unreachable")).Answer("{}", HttpStatusCode.Accepted);

			HttpResponseMessage response = await new WebRequestRetryer(null, "title")
				.DoRequestAsync(() => client.GetAsync("https://slack.com/api/x", CancellationToken.None), CancellationToken.None);

			Assert.Equal(HttpStatusCode.Accepted, response.StatusCode);
			Assert.Equal(2, client.Requests.Count);
		}

		[Fact]
		public async Task RetryerGivesNullOnceCancelled()
		{
			using var cancel = new CancellationTokenSource();
			var client = new FakeHttpClient().Throw(new HttpRequestException("unreachable")).Answer("{}");

			// The request still throws after cancelling. The retryer counts it as a failed
			// attempt, then Task.Delay on the cancelled token ends the loop with null.
			HttpResponseMessage response = await new WebRequestRetryer(null, "title").DoRequestAsync(() =>
			{
				cancel.Cancel();
				return client.GetAsync("https://slack.com/api/x", cancel.Token);
			}, cancel.Token);

			Assert.Null(response);
			Assert.Single(client.Requests);
		}
	}
}
