/*
 * Sends a POST to a Slack web-api endpoint and turns the reply into a SlackResponse.
 * ExecutePostRequestAsync posts the stored body. It retries transport failures with growing delays
 * and hands a successful body to ParseResponse. Failures land in the static LastError. A success
 * never resets LastError, so callers clear it before a call whose error they want to read.
 */
using Newtonsoft.Json.Linq;
using OutputUtils;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Slack.Utils
{
    /// <summary>
    /// A request to Slack's web-api
    /// https://api.slack.com/methods
    /// </summary>
    internal sealed class SlackWebRequest
    {
        private readonly IHttpClient _client;
        private readonly string _endpoint;
        private readonly HttpContent _content;

        public static string LastError
        {
            get;
            private set;
        }

        public static void ClearLastError() 
        {
            LastError = string.Empty;
        }

        public SlackWebRequest(IHttpClient client, string endpoint, HttpContent content)
        {
            _client = client;
            _endpoint = endpoint;
            _content = content;
        }

        public async Task<SlackResponse> ExecutePostRequestAsync()
        {
            using (var tokenSource = new CancellationTokenSource())
            {
                // The source is never cancelled, so this overload cannot be cut short.
                return await ExecutePostRequestAsync(tokenSource.Token);
            }
        }

        public async Task<SlackResponse> ExecutePostRequestAsync(CancellationToken token)
        {
            string lastError = string.Empty;
            const int maxRetries = 3;
            int numRetries = 0;
            
            // With maxRetries at 3, numRetries runs from 0 to 3, so at most four attempts are
            // made.
            while (numRetries <= maxRetries)
            {
                try
                {
                    HttpResponseMessage response = await _client.PostAsync(_endpoint, _content, token);
                    // A non-success status throws nothing, so the loop moves straight to the next
                    // attempt without waiting.
                    if (response.IsSuccessStatusCode)
                    {
                        string responseString = await response.Content.ReadAsStringAsync();
                        return ParseResponse(responseString);
                    }
                }
                catch (Exception e)
                {
                    lastError = e.InnerException?.Message ?? e.Message;

                    if (e.IsType<HttpRequestException>())
                    {
                        // The wait doubles per attempt plus up to one second of jitter: attempt 0
                        // waits 1000–2000 ms and attempt 2 waits 4000–5000 ms.
                        await Task.Delay((1 << numRetries) * 1000 + new Random().Next(1001), token);
                    }
                    else
                    {
                        LastError = lastError;
                        return new SlackResponse(false, null);
                    }
                }

                numRetries++;
            }

            LastError = lastError;
            return new SlackResponse(false, null);
        }

        private static SlackResponse ParseResponse(string responseString)
        {
            JObject rawResponse = JObject.Parse(responseString);
            bool wasSuccessful = rawResponse["ok"].Value<bool>();

            if (wasSuccessful)
            {
                return new SlackResponse(wasSuccessful, rawResponse);
            }

            // Slack signals failure with ok set to false plus an error code, which becomes
            // LastError; the parsed body is still returned.
            LastError = rawResponse["error"].Value<string>();
            return new SlackResponse(wasSuccessful, rawResponse);
        }
    }
}
