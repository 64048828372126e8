using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace GoogleAnalytics
{
    /// <summary>
    /// Google Analytics GA4 Event.
    /// </summary>
    public class Event : IEvent
    {
        public const int MAX_PARAMS = 25;

        /// <summary>
        /// Gets the date and time when this event occured.
        /// </summary>
        [JsonIgnore] public DateTimeOffset TimeStamp { get; private set; }

        /// <summary>
        /// Gets the event name.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets the event parameters which will be serialised to json
        /// in the hit request.
        /// </summary>
        [JsonProperty("params")]
        public Dictionary<string, object> EventParameters { get; set; }

        private StringBuilder _validationIssues = new StringBuilder();

        /// <summary>
        /// Initializes a new instance of the <see cref="Event"/> class.
        /// </summary>
        /// <param name="name">The event name.</param>
        /// <param name="eventId">The event Id.</param>
        public Event(string name, string eventId)
        {
            // The name is repaired before it is stored, so a name like "1my-event" becomes
            // "myevent"; the validation message returned here is discarded and never reaches the
            // event's validation issues.
            RequestValidator.CheckEventNameAndRepair(ref name);

            Name = name;
            TimeStamp = DateTimeOffset.UtcNow;
            EventParameters = new Dictionary<string, object>();
            // Milliseconds since the Unix epoch, taken as a separate clock reading from TimeStamp
            // above, so the two can differ by a few milliseconds.
            var epoch = new DateTimeOffset(DateTime.UtcNow).ToUnixTimeMilliseconds();
            AddParam("timestamp", string.Format("{0}", epoch));
            // Starts at zero so the parameter always exists; UpdateEngagementTime later overwrites
            // it with the elapsed time.
            AddParam("engagement_time_msec", "0");
            // These three parameters take the first three slots of the parameter limit, so callers
            // have three fewer left.
            AddParam("event_id", eventId);
        }

        /// <summary>
        /// Updae the engagement time
        /// </summary>
        public void UpdateEngagementTime()
        {
            // Writes straight into the dictionary, bypassing validation and the parameter count
            // check; the fractional part is truncated, so 1500.9 ms becomes "1500".
            EventParameters["engagement_time_msec"] =
                ((long)DateTimeOffset.UtcNow.Subtract(TimeStamp)
                    .TotalMilliseconds).ToString();
        }

        /// <summary>
        /// Sets an event parameter custom dimension by name.
        /// </summary>
        /// <param name="name">The name of the event parameter
        /// that will be exported to Google Analytics.</param>
        /// <param name="value">The event parameter custom dimension value.</param>
        /// <returns>True if the parameter was added.</returns>
        public bool AddParam(string name, object value)
        {
            // A null value becomes an empty string rather than the text "null" or a skipped
            // parameter.
            var paramValue = value == null ? string.Empty : value;
            return AddParam(name, Convert.ToString(paramValue));
        }

        /// <summary>
        /// Sets an event parameter custom dimension by name.
        /// </summary>
        /// <param name="name">The name of the event parameter
        /// that will be exported to Google Analytics.</param>
        /// <param name="value">The event parameter custom dimension value.</param>
        /// <returns>True if the parameter was added.</returns>
        public bool AddParam(string name, string value)
        {
            var paramAdded = false;
            var safeValue = value == null ? string.Empty : value;
            // The count passed is the size after this add, so the limit is checked against the new
            // total; a name that already exists still counts as one more even though it only
            // overwrites.
            var isValid = RequestValidator.CheckParamAndRepair(
                EventParameters.Count + 1, ref name, ref safeValue, out string message);
            // An invalid name or over-long value is still accepted after repair; only exceeding
            // the parameter count makes the add fail.
            if (isValid)
            {
                // Indexer assignment, so a repeated or repaired name that collides with an
                // existing key silently replaces its value.
                EventParameters[name] = safeValue;
                paramAdded = true;
            }

            // Messages are kept for both repaired and rejected parameters, so GetValidationIssues
            // reports every problem seen.
            if (!string.IsNullOrEmpty(message))
            {
                _validationIssues.AppendLine(message);
            }

            return paramAdded;
        }

        /// <summary>
        /// Returns an empty string when no issue was recorded, otherwise a header naming the event
        /// and its event_id followed by the collected messages.
        /// </summary>
        public string GetValidationIssues()
        {
            StringBuilder sb = new StringBuilder();
            var result = EventParameters.TryGetValue("event_id", out object eventId);
            var eventIdAsString = eventId != null ? Convert.ToString(eventId) : string.Empty;
            if (string.IsNullOrWhiteSpace(_validationIssues.ToString()))
            {
                return string.Empty;
            }
            sb.AppendLine("Validation issues for event name: " + Name + ", event Id: " + eventIdAsString + "  ");
            sb.AppendLine(_validationIssues.ToString());
            return sb.ToString();
        }
    }
}
