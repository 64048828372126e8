using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using OmenFeedback.Collectors;
using OmenFeedback.Enums;
using OmenFeedback.Models;
using OmenFeedback.Utilities;

namespace OmenFeedback.Services
{
    public class FeedbackService : IFeedbackService
    {
        private readonly FileDownloader _fileDownloader;
        private readonly HttpRequest _httpRequest;
        private string _stack;

        public FeedbackService(FileDownloader fileDownloader, HttpRequest httpRequest)
        {
            _fileDownloader = fileDownloader;
            _httpRequest = httpRequest;
        }

        public void SetStack(string stack)
        {
            // A form opened without a stack keeps the one the host set.
            if (!string.IsNullOrEmpty(stack))
            {
                _stack = stack;
            }
        }

        public void SendFeedbackAsync(FeedbackForm feedbackForm, Action<FeedbackStatus> callback)
        {
            Task.Run(async () =>
            {
                try
                {
                    var files = new List<string>();
                    if (feedbackForm.Files != null)
                    {
                        files.AddRange(feedbackForm.Files);
                    }
                    if (feedbackForm.AttachLogs)
                    {
                        callback(FeedbackStatus.CollectingLog);
                        if (LogCollector.Collect())
                        {
                            files.Add(LogCollector.LogZip);
                        }
                    }

                    callback(FeedbackStatus.UploadingReport);
                    var message = new EmailMessage
                    {
                        AppName = OmenFeedbackModule.INIT_TYPE.ToString(),
                        Comment = feedbackForm.Comment,
                        Email = feedbackForm.Email,
                        FeedbackType = feedbackForm.Type,
                        Name = feedbackForm.Name,
                        Subject = feedbackForm.Subject,
                        Version = feedbackForm.Version,
                        HasLogs = feedbackForm.AttachLogs
                    };
                    var stack = string.IsNullOrEmpty(feedbackForm.Stack) ? _stack : feedbackForm.Stack;
                    var sent = await _httpRequest.PostFeedbackAsync(stack, OmenFeedbackModule.USER_AGENT, JsonConvert.SerializeObject(message), files);
                    if (!sent)
                    {
                        FEEDBACKEventSource.Log.Error("Feedback was not delivered.");
                        callback(FeedbackStatus.Error);
                        return;
                    }

                    callback(FeedbackStatus.ReportSubmitted);
                    callback(FeedbackStatus.WaitingUI);
                    callback(FeedbackStatus.Success);
                }
                catch (Exception ex)
                {
                    FEEDBACKEventSource.Log.Error("SendFeedback failed! " + ex);
                    callback(FeedbackStatus.Error);
                }
            });
        }
    }
}
