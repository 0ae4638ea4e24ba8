/*
 * Declares a disposable HTTP helper that takes an access token for authenticating requests and
 * sends GET requests returning either body text or the full response.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace OutputWebUtils
{
    public interface IRequestHelper : IDisposable
    {
        void AuthenticateRequests(string accessToken);
        Task<string> SendGetRequestAsync(string endpoint);
        HttpClient GetHttpClient();
        Task<HttpResponseMessage> SendGetRequestResponseMessageAsync(string endpoint);
    }
}
