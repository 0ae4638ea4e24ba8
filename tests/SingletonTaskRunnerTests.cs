/*
 * A new run cancels the current one and waits for it to end. A run ended by cancellation faults
 * with OperationCanceledException. After Dispose, a run returns default without calling its
 * delegate.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Slack.Utils;
using Xunit;

namespace Slack.Tests
{
	public class SingletonTaskRunnerTests
	{
		[Fact]
		public async Task ANewRunCancelsAndWaitsForThePreviousOne()
		{
			var runner = new SingletonTaskRunner();
			var log = new List<string>();
			// Set inside the first run, so the second RunTaskAsync starts only while the first is
			// waiting on its token.
			var started = new TaskCompletionSource();

			Task first = runner.RunTaskAsync(async token =>
			{
				started.SetResult();
				try { await Task.Delay(Timeout.Infinite, token); }
				catch (TaskCanceledException) { }
				// Yielding after the cancel delays the first run's end. The log order then shows
				// the runner waited for the task to finish, not just for the cancel.
				await Task.Yield();
				log.Add("first ended");
			});
			await started.Task;

			int result = await runner.RunTaskAsync(token =>
			{
				log.Add("second started");
				return Task.FromResult(7);
			});

			await first;
			Assert.Equal(7, result);
			Assert.Equal(new[] { "first ended", "second started" }, log);
		}

		[Fact]
		public async Task ARunStartsAfterThePreviousOneEndsByCancellation()
		{
			var runner = new SingletonTaskRunner();
			var started = new TaskCompletionSource();

			Task first = runner.RunTaskAsync(async token =>
			{
				started.SetResult();
				await Task.Delay(Timeout.Infinite, token);
			});
			await started.Task;

			Assert.Equal(7, await runner.RunTaskAsync(token => Task.FromResult(7)));
			await Assert.ThrowsAnyAsync<OperationCanceledException>(() => first);
		}

		[Fact]
		public async Task AfterDisposeARunGivesTheDefault()
		{
			var runner = new SingletonTaskRunner();
			runner.Dispose();
			bool ran = false;

			string result = await runner.RunTaskAsync(token =>
			{
				ran = true;
				return Task.FromResult("result");
			});

			Assert.Null(result);
			Assert.False(ran);
		}
	}
}
