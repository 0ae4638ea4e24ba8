/*
 * Adapts one HttpClient to IHttpClient, passing each call through unchanged. It exposes the
 * client's DefaultRequestHeaders directly, so an Authorization header set by a caller applies to
 * every later request through the same wrapper.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Slack.Utils
{
	internal sealed class HttpClientWrapper : IHttpClient
	{
		/// <summary>
		/// Disposes the wrapped client; requests made through the wrapper after this call fail.
		/// </summary>
		public void Dispose()
		{
			_client.Dispose();
		}

		public HttpRequestHeaders DefaultRequestHeaders => _client.DefaultRequestHeaders;

		public async Task<HttpResponseMessage> PostAsync(string requestUri, HttpContent content, CancellationToken cancellationToken)
		{
			return await _client.PostAsync(requestUri, content, cancellationToken);
		}

		public async Task<HttpResponseMessage> GetAsync(string requestUri, CancellationToken cancellationToken)
		{
			return await _client.GetAsync(requestUri, cancellationToken);
		}

		public async Task<HttpResponseMessage> DeleteAsync(string requestUri, CancellationToken cancellationToken)
		{
			return await _client.DeleteAsync(requestUri, cancellationToken);
		}

		private readonly HttpClient _client = new HttpClient();
	}
}
