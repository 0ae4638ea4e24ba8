using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using TechSmith.ExtensibilityFramework.Plugins;

namespace OutputUtils
{
    /// <summary>
    /// Sends a web request again when it could not reach the server, and tells the user when it
    /// gives up.
    /// </summary>
    public sealed class WebRequestRetryer
    {
        private const int MaxAttempts = 3;
        private static readonly TimeSpan RetryDelay = TimeSpan.FromSeconds(1);

        private readonly string _errorTitle;

        public WebRequestRetryer(IPluginContext pluginContext, string errorTitle)
        {
            _errorTitle = errorTitle;
        }

        /// <summary>
        /// Calls createRequest once per attempt and hands back its answer, whatever its status.
        /// Returns null when the token is cancelled, or when every attempt failed to reach the
        /// server.
        /// </summary>
        public async Task<HttpResponseMessage> DoRequestAsync(Func<Task<HttpResponseMessage>> createRequest, CancellationToken token)
        {
            for (int attempt = 1; !token.IsCancellationRequested; attempt++)
            {
                try
                {
                    return await createRequest().ConfigureAwait(false);
                }
                catch (OperationCanceledException) when (token.IsCancellationRequested)
                {
                    return null;
                }
                catch (HttpRequestException e) when (attempt == MaxAttempts)
                {
                    ShowError(e.Message);
                    return null;
                }
                catch (HttpRequestException)
                {
                }

                // Each retry waits a little longer than the one before.
                try
                {
                    await Task.Delay(RetryDelay * attempt, token).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    return null;
                }
            }

            return null;
        }

        private void ShowError(string reason)
        {
            MessageBox.Show(reason, _errorTitle);
        }
    }
}
