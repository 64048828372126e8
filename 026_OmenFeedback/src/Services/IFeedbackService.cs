using System;
using OmenFeedback.Enums;
using OmenFeedback.Models;

namespace OmenFeedback.Services
{
    public interface IFeedbackService
    {
        /// <summary>
        /// Sets the server stack used when a form carries none.
        /// </summary>
        void SetStack(string stack);

        /// <summary>
        /// Sends the form; each step is reported to callback, ending with Success or Error.
        /// </summary>
        void SendFeedbackAsync(FeedbackForm feedbackForm, Action<FeedbackStatus> callback);
    }
}
