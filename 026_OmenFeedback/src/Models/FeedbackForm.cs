/*
 * Plain data holder for one feedback submission: contact details, comment, type, subject, version,
 * stack text, attached file paths and the log-attachment choice.
 */
using OmenFeedback.Enums;
using System;
using System.Collections.Generic;

namespace OmenFeedback.Models
{
    public class FeedbackForm
    {
        public bool AttachLogs { get; set; }
        public string Comment { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Files starts out null until it is assigned.
        /// </summary>
        public ICollection<string> Files { get; set; }
        public string Name { get; set; }
        public string Stack { get; set; }
        public FeedbackType Type { get; set; }
        public string Subject { get; set; }
        public string Version { get; set; }
    }
}
