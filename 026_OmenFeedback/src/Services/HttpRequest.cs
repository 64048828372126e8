using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Utilities;
using OmenFeedback.Utilities;

[assembly: InternalsVisibleTo("IXVEVO.Tests")]

namespace OmenFeedback.Services
{
    /// <summary>
    /// Posts a feedback report to the feedback service as one multipart form: the message JSON and
    /// every attached file (the log zip among them). The address is the cloud base address of the
    /// program's common store, which answers the stack the program runs on, plus the feedback path;
    /// no file gives that path, so it is a stand-in, as the paths of CloudUrlStore are.
    /// </summary>
    public class HttpRequest
    {
        private const string FeedbackPath = "/api/feedback";

        private static readonly HttpClient _client = new HttpClient();

        private readonly string _baseUrl;

        public HttpRequest() : this(null)
        {
        }

        internal HttpRequest(string baseUrl)
        {
            _baseUrl = baseUrl;
        }

        /// <summary>
        /// True when the service answers with a success status.
        /// </summary>
        public async Task<bool> PostFeedbackAsync(string stack, string userAgent, string messageJson, ICollection<string> files)
        {
            var address = (_baseUrl ?? new OCCCommonStore().BaseUrl) + FeedbackPath;
            using (var request = new HttpRequestMessage(HttpMethod.Post, address))
            using (var content = new MultipartFormDataContent())
            {
                if (!string.IsNullOrEmpty(userAgent))
                {
                    request.Headers.TryAddWithoutValidation("User-Agent", userAgent);
                }

                content.Add(new StringContent(messageJson, Encoding.UTF8, "application/json"), "message");
                foreach (var file in files)
                {
                    var fileContent = new StreamContent(File.OpenRead(file));
                    fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                    content.Add(fileContent, "files", Path.GetFileName(file));
                }
                request.Content = content;

                using (var response = await _client.SendAsync(request))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        FEEDBACKEventSource.Log.Error($"Feedback post to {address} answered {(int)response.StatusCode}.");
                    }
                    return response.IsSuccessStatusCode;
                }
            }
        }
    }
}
