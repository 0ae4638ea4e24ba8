/*
 * Streams a source stream into an HTTP request body in fixed-size chunks and reports the upload
 * percentage to an output listener after each chunk. The declared body length is the source's
 * Length, so the source must know its length. Disposing this content also disposes the source.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;
using TechSmith.ExtensibilityFramework.Plugins.Output;

namespace Slack
{
	// There must be a cleaner way to do this, but this works well enough.
	internal sealed class ChunkedStreamContent : HttpContent
	{
		private readonly Stream _content;
		private readonly int _chunkSize;
		private readonly IOutputListener _listener;

		public ChunkedStreamContent(Stream content, int chunkSize, IOutputListener listener) =>
			(_content, _chunkSize, _listener) = (content, chunkSize, listener);

		protected override Task SerializeToStreamAsync(Stream stream, TransportContext context)
		{
			var totalSize = _content.Length;
			var uploaded = 0.0;

			return Task.Run(() =>
			{
				var buff = new byte[_chunkSize];
				int read;

				while ((read = _content.Read(buff, 0, buff.Length)) > 0)
				{
					stream.Write(buff, 0, read);

					uploaded += read;

					// uploaded is a double, so the division is not truncated: 2,500 of 10,000
					// bytes gives (2500 / 10000) * 100 = 25.
					var percent = (int)((uploaded / totalSize) * 100);
					_listener.ReportOutputProgress(percent, 0);
				}
			});
		}

		protected override bool TryComputeLength(out long length)
		{
			length = _content.Length;
			return true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_content.Dispose();
			}

			base.Dispose(disposing);
		}
	}
}
