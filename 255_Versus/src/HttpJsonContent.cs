using Windows.Foundation;
using Windows.Storage.Streams;
using Windows.Web.Http;
using Windows.Web.Http.Headers;

namespace Versus
{
	//================================================================================
	// 
	// Request body holding a JSON text, sent as UTF-8 with the application/json
	// media type.
	//
	//================================================================================
	public class HttpJsonContent : IHttpContent
	{
		private readonly HttpStringContent _content;

		public HttpJsonContent(string json) {
			_content = new HttpStringContent(json, UnicodeEncoding.Utf8, "application/json");
		}

		public HttpContentHeaderCollection Headers => _content.Headers;

		public IAsyncOperationWithProgress<ulong, ulong> BufferAllAsync() => _content.BufferAllAsync();

		public IAsyncOperationWithProgress<IBuffer, ulong> ReadAsBufferAsync() => _content.ReadAsBufferAsync();

		public IAsyncOperationWithProgress<IInputStream, ulong> ReadAsInputStreamAsync() => _content.ReadAsInputStreamAsync();

		public IAsyncOperationWithProgress<string, ulong> ReadAsStringAsync() => _content.ReadAsStringAsync();

		public bool TryComputeLength(out ulong length) => _content.TryComputeLength(out length);

		public IAsyncOperationWithProgress<ulong, ulong> WriteToStreamAsync(IOutputStream outputStream) => _content.WriteToStreamAsync(outputStream);

		public void Dispose() {
			_content.Dispose();
		}
	}
}
