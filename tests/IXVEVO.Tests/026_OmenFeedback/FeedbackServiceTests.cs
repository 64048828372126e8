using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using OmenFeedback;
using OmenFeedback.Enums;
using OmenFeedback.Models;
using OmenFeedback.Services;
using Xunit;

namespace IXVEVO.Tests.Feedback
{
    public class FeedbackServiceTests
    {
        /// <summary>
        /// Sends a form with one attachment to a local listener that answers statusCode; gives the
        /// request the listener saw (method|path|user agent|content type), its body and the last
        /// status the service reported.
        /// </summary>
        private static async Task<(string Request, string Body, FeedbackStatus Last)> SendAsync(int statusCode)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();

            var attachment = Path.Combine(Directory.CreateTempSubdirectory().FullName, "screen.txt");
            File.WriteAllText(attachment, "attachment-body");
            OmenFeedbackModule.USER_AGENT = "OGH-UL-1.0";
            var last = new TaskCompletionSource<FeedbackStatus>();
            var service = new FeedbackService(new FileDownloader(), new HttpRequest("http://127.0.0.1:" + port));
            service.SendFeedbackAsync(
                new FeedbackForm { Comment = "fan is loud", Email = "a@b.c", Name = "n", Type = FeedbackType.issue, Files = new[] { attachment }, Stack = "Production", Version = "1.0" },
                status => { if (status == FeedbackStatus.Success || status == FeedbackStatus.Error) last.TrySetResult(status); });

            var context = await listener.GetContextAsync().WaitAsync(TimeSpan.FromSeconds(20));
            string body;
            using (var reader = new StreamReader(context.Request.InputStream))
            {
                body = await reader.ReadToEndAsync();
            }
            context.Response.StatusCode = statusCode;
            context.Response.Close();
            var request = string.Join("|", context.Request.HttpMethod, context.Request.Url.AbsolutePath, context.Request.UserAgent, context.Request.ContentType);
            return (request, body, await last.Task.WaitAsync(TimeSpan.FromSeconds(20)));
        }

        [Fact]
        public async Task SendFeedback_PostsMessageAndAttachmentAsMultipart_AndEndsInSuccess()
        {
            var (request, body, last) = await SendAsync(200);

            Assert.StartsWith("POST|/api/feedback|OGH-UL-1.0|multipart/form-data", request);
            Assert.Contains("name=message", body);
            Assert.Contains("\"comment\":\"fan is loud\"", body);
            Assert.Contains("\"feedbackType\":\"issue\"", body);
            Assert.Contains("filename=screen.txt", body);
            Assert.Contains("attachment-body", body);
            Assert.Equal(FeedbackStatus.Success, last);
        }

        [Fact]
        public async Task SendFeedback_EndsInError_WhenTheServiceRefuses()
        {
            var (_, _, last) = await SendAsync(500);

            Assert.Equal(FeedbackStatus.Error, last);
        }
    }
}
