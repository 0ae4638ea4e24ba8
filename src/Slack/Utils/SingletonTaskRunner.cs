using System;
using System.Threading;
using System.Threading.Tasks;

namespace Slack.Utils
{
	/// <remarks>
	/// This is not meant to be thread safe. It should only be accessed from the UI thread.
	/// </remarks>
	internal sealed class SingletonTaskRunner : IDisposable
	{
		public bool IsDisposed { get; private set; }

		public void Dispose()
		{
			IsDisposed = true;
			CancelCurrentTaskAsync(); // Fire and forget.
			_tokenSource?.Dispose();
			_tokenSource = null;
		}

		/// <summary>
		/// Only one task runs at a time: the previous one is cancelled and awaited before the new
		/// one starts. Awaiting on the captured context keeps the state change on the UI thread.
		/// </summary>
		public async Task RunTaskAsync(Func<CancellationToken, Task> task)
		{
			await CancelCurrentTaskAsync().ConfigureAwait(true);
			// Disposal may happen while the previous task was being awaited; the new task is then
			// never started.
			if (IsDisposed) return;

			CreateNewToken();
			Task current = task(_tokenSource.Token);
			_currentTask = current;
			await current.ConfigureAwait(false);
			// Cleared only if no newer run has taken the field meanwhile.
			_ = Interlocked.CompareExchange(ref _currentTask, null, current);
		}

		public async Task<T> RunTaskAsync<T>(Func<CancellationToken, Task<T>> task)
		{
			await CancelCurrentTaskAsync().ConfigureAwait(true);
			// After disposal the caller gets default(T) instead of a result.
			if (IsDisposed) return default;

			CreateNewToken();
			Task<T> current = task(_tokenSource.Token);
			_currentTask = current;
			T result = await current.ConfigureAwait(false);
			_ = Interlocked.CompareExchange(ref _currentTask, null, current);
			return result;
		}

		public async Task CancelCurrentTaskAsync()
		{
			if (_currentTask == null) { return; }

			// Waits for the old task to finish after cancelling; a task that ignores the token
			// delays the next run, and one that ends by cancellation lets it start.
			_tokenSource.Cancel();
			try { await _currentTask.ConfigureAwait(false); }
			catch (OperationCanceledException) { }
			_currentTask = null;
		}

		private void CreateNewToken()
		{
			_tokenSource?.Dispose();
			_tokenSource = new CancellationTokenSource();
		}

		private Task _currentTask;
		private CancellationTokenSource _tokenSource;
	}
}
