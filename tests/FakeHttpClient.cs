/*
 * Replaces the network for tests. A test queues answers with Answer, Fail or Throw. Each Post, Get
 * or Delete records its method, URI, Authorization header and body, then takes the next queued
 * answer in order.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Slack.Utils;

namespace Slack.Tests
{
	/// <summary>
	/// Stands for the network: records each request and gives the answers a test queued, in order.
	/// </summary>
	internal sealed class FakeHttpClient : IHttpClient
	{
		/// <summary>
		/// The queue holds factories, so each response is built, or its exception thrown, only when
		/// its request is sent. A request with no answer left makes Dequeue throw
		/// InvalidOperationException.
		/// </summary>
		private readonly Queue<Func<HttpResponseMessage>> _answers = new Queue<Func<HttpResponseMessage>>();

		public List<Request> Requests { get; } = new List<Request>();

		/// <summary>
		/// These headers come from a throwaway HttpRequestMessage. Whatever Authorization the code
		/// under test sets here is copied into each recorded request.
		/// </summary>
		public HttpRequestHeaders DefaultRequestHeaders { get; } = new HttpRequestMessage().Headers;

		public FakeHttpClient Answer(string json, HttpStatusCode status = HttpStatusCode.OK)
		{
			_answers.Enqueue(() => new HttpResponseMessage(status) { Content = new StringContent(json) });
			return this;
		}

		public FakeHttpClient Fail(HttpStatusCode status) => Answer(string.Empty, status);

		public FakeHttpClient Throw(Exception exception)
		{
			_answers.Enqueue(() => throw exception);
			return this;
		}

		/// <summary>
		/// The cancellation token is never looked at, so cancellation shows only through the
		/// caller's own checks.
		/// </summary>
		public Task<HttpResponseMessage> PostAsync(string requestUri, HttpContent content, CancellationToken cancellationToken) =>
			SendAsync(HttpMethod.Post, requestUri, content);

		public Task<HttpResponseMessage> GetAsync(string requestUri, CancellationToken cancellationToken) =>
			SendAsync(HttpMethod.Get, requestUri, null);

		public Task<HttpResponseMessage> DeleteAsync(string requestUri, CancellationToken cancellationToken) =>
			SendAsync(HttpMethod.Delete, requestUri, null);

		private async Task<HttpResponseMessage> SendAsync(HttpMethod method, string requestUri, HttpContent content)
		{
			string body = content == null ? null : await content.ReadAsStringAsync();
			Requests.Add(new Request(method, requestUri, DefaultRequestHeaders.Authorization?.ToString(), body));
			return _answers.Dequeue()();
		}

		internal sealed record Request(HttpMethod Method, string Uri, string Authorization, string Body)
		{
			/// <summary>
			/// Decodes a URL-encoded body, so tests can read form fields such as token or channel
			/// by name.
			/// </summary>
			public NameValueCollection Form => HttpUtility.ParseQueryString(Body);
		}
	}
}
