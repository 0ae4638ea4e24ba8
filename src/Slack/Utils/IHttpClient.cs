/*
 * Mirrors a subset of HttpClient: shared default headers plus cancellable POST, GET and DELETE by
 * URI string. This lets the concrete client sit behind an interface.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Slack.Utils
{
    interface IHttpClient
    {
        HttpRequestHeaders DefaultRequestHeaders { get; }
        Task<HttpResponseMessage> PostAsync(string requestUri, HttpContent content, CancellationToken cancellationToken);
        Task<HttpResponseMessage> GetAsync(string requestUri, CancellationToken cancellationToken);
        Task<HttpResponseMessage> DeleteAsync(string requestUri, CancellationToken cancellationToken);
    }
}
