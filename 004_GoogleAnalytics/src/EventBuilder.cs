using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using GoogleAnalytics.Extensions;

namespace GoogleAnalytics
{
    /// <summary>
    /// Builds Google Analytics events.
    /// </summary>
    public sealed class EventBuilder
    {
        private readonly IList<EventBuilder> _lineage;
        private readonly IDictionary<string, string> _data;
        private readonly string _name;
        /// <summary>
        /// Chunk size used when splitting long text; it matches the validator's
        /// MAX_PARAM_VALUE_LENGTH so each chunk passes the value length check.
        /// </summary>
        private const int MAX_PARAM_LENGTH = 100;
        /// <summary>
        /// With 35 chunks of 100 characters, text beyond 3500 characters is dropped by
        /// LargeDataToParam.
        /// </summary>
        public const int MAX_DATA_PARAMS = 35;
        private const string COUNT_SUFFIX = "_count";
        private const string VALUE_SUFFIX = "_value";

        public const string EXCEPTION_DESCRIPTION = "description";
        public const string SCREEN_NAME = "screen_name";
        public const string LABEL_NAME = "label";

        private IDictionary<string, string> EventData => _data;

        private EventBuilder() : this(string.Empty, null, null)
        {
        }

        private EventBuilder(string name, IDictionary<string, string> data) : this(name, null, data)
        {
        }

        /// <summary>
        /// The lineage is copied and this builder appended, so each Set call yields a new builder
        /// and never changes the one it came from; Build reads data from every ancestor in order.
        /// </summary>
        private EventBuilder(string name, IList<EventBuilder> lineage, IDictionary<string, string> data)
        {
            _name = name;
            _lineage = lineage != null
                ? new List<EventBuilder>(lineage)
                : new List<EventBuilder>();
            _lineage.Add(this);
            _data = data != null
                ? new Dictionary<string, string>(data)
                : new Dictionary<string, string>();
        }

        // Events
        /// <summary>
        /// Creates a new custom event.
        /// </summary>
        /// <param name="category">The event category.</param>
        /// <param name="action">The event action.</param>
        /// <param name="label">The event label. Pass <see langword="null"/> to ommit this optional parameter. Defaults to <see langword="null"/>.</param>
        /// <param name="value">The event value. Pass 0 to exclude this parameter. Defaults to 0.</param>
        /// <param name="multiParamLabel">Use True if label parameter may contain more than 100 chars.</param>
        /// <returns>A new event builder.</returns>
        /// <remarks>You may also set custom dimensions by using <see cref="SetEventCustomDimension"/>.</remarks>
        public static EventBuilder CreateCustomEvent(string category, string action, string label = null, long value = 0, bool multiParamLabel = false)
        {
            var safeEvent = new StringBuilder();
            // The category is appended without checking, so the name is repaired later by the
            // Event constructor if it has invalid characters or exceeds 40 characters.
            safeEvent.Append("event_" + category);
            var data = new Dictionary<string, string>
                {
                    {"type", "event"},
                    {"category", category},
                    {"action", action}
                };

            if (label != null)
            {
                if (multiParamLabel)
                {
                    // Splitting writes label_value0, label_value1 and label_count instead of a
                    // single "label" parameter.
                    LargeDataToParam(data, LABEL_NAME, label, MAX_DATA_PARAMS);
                }
                else
                {
                    data.Add(LABEL_NAME, label);
                }
            }

            // A value of 0 cannot be sent, since it is indistinguishable from the omitted default.
            if (value != 0)
            {
                data.Add("value", value.ToString(CultureInfo.InvariantCulture));
            }

            return new EventBuilder(safeEvent.ToString(), data);
        }

        /// <summary>
        /// Tracks an error or an exception in an application.
        /// </summary>
        /// <param name="description">The exception description.</param>
        /// <param name="isFatal">Determines if the exception was fatal for the application.</param>
        /// <param name="isValidationException"></param>
        /// <returns>A new event builder.</returns>
        public static EventBuilder CreateException(string description, bool isFatal, bool isValidationException = false)
        {
            var data = new Dictionary<string, string>
                {
                    {"type", "exception"},
                    {"is_fatal", isFatal ? "1" : "0"}
                };

            if (isValidationException)
            {
                data.Add("exception_class", "validation");
            }

            if (description != null)
            {
                // Descriptions are always split, even short ones, so readers must expect
                // description_value0 and description_count rather than "description".
                LargeDataToParam(data, EXCEPTION_DESCRIPTION, description, MAX_DATA_PARAMS);
            }

            return new EventBuilder("exception", data);
        }

        public static EventBuilder CreateScreenView(string screenName = null)
        {
            var data = new Dictionary<string, string>
                {
                    {"type", "screenview"}
                };

            if (screenName != null)
            {
                // Only names longer than one chunk are split; shorter ones stay under the plain
                // screen_name key.
                if (screenName.Length > MAX_PARAM_LENGTH)
                {
                    LargeDataToParam(data, SCREEN_NAME, screenName, MAX_DATA_PARAMS);
                }
                else
                {
                    data.Add(SCREEN_NAME, screenName);
                }
            }

            return new EventBuilder("screenview", data);
        }

        public static EventBuilder CreateRequeueEvent(IDictionary<string, string> requeueInfo)
        {
            var data = new Dictionary<string, string>
                {
                    {"type", "requeue"}
                };

            if (requeueInfo != null)
            {
                foreach (var info in requeueInfo)
                {
                    // A null value in the requeue info throws here; Add also throws if a key
                    // repeats one already added, such as "type".
                    if (info.Value.Length > MAX_PARAM_LENGTH)
                    {
                        LargeDataToParam(data, info.Key, info.Value, MAX_DATA_PARAMS);
                    }
                    else
                    {
                        data.Add(info.Key, info.Value);
                    }
                }
            }

            return new EventBuilder("requeue", data);
        }

        public static EventBuilder CreateTiming(string category, string variable, TimeSpan? value, string label = null)
        {
            var data = new Dictionary<string, string>();

            data.Add("type", "timing");

            if (category != null)
            {
                data.Add("category", category);
            }
            if (variable != null)
            {
                data.Add("variable", variable);
            }
            if (value != null)
            {
                // Rounded to whole milliseconds, e.g. 1234.6 ms is sent as "1235".
                data.Add("timespan", Math.Round(value.Value.TotalMilliseconds).ToString(CultureInfo.InvariantCulture));
            }
            if (label != null)
            {
                data.Add(LABEL_NAME, label);
            }

            return new EventBuilder("timing", data);
        }

        /// <summary>
        /// Sets up a new value in the data.
        /// </summary>
        /// <param name="name">The value name.</param>
        /// <param name="value">The value.</param>
        /// <returns>An event builder.</returns>
        public EventBuilder Set(string name, string value)
        {
            // The new builder carries only this pair; earlier pairs come from the lineage at Build
            // time, and a later Set with the same name wins because it is added last.
            return new EventBuilder(_name, _lineage, new Dictionary<string, string> { { name, value } });
        }

        /// <summary>
        /// Sets an event custom dimension by name.
        /// </summary>
        /// <param name="dimensionName">The custom dimension name.</param>
        /// <param name="dimensionValue">The custom dimension value.</param>
        /// <returns>A new event builder.</returns>
        public EventBuilder SetEventCustomDimension(string dimensionName, string dimensionValue)
        {
            return new EventBuilder(_name, _lineage, new Dictionary<string, string> { { dimensionName, dimensionValue } });
        }

        /// <summary>
        /// Sets a large custom dimension by name, split into several parameters.
        /// </summary>
        /// <param name="dimensionName">The custom dimension name.</param>
        /// <param name="dimensionValue">The custom dimension value.</param>
        /// <returns>A new event builder.</returns>
        public EventBuilder SetLargeCustomDimension(string dimensionName, string dimensionValue)
        {
            // Passing null makes LargeDataToParam create a fresh dictionary holding only the split
            // parameters.
            var dataToParam = LargeDataToParam(null, dimensionName, dimensionValue);
            return new EventBuilder(_name, _lineage, dataToParam);
        }

        /// <summary>
        /// Static, so the session id is shared by every builder in the process and persists until
        /// the next SetNewSession call.
        /// </summary>
        static string _sessionId = String.Empty;

        /// <summary>
        /// Resets session id. Sets session to new session.
        /// </summary>
        /// <param name="sessionId">New session Id</param>
        /// <returns></returns>
        public EventBuilder SetNewSession(string sessionId)
        {
            _sessionId = sessionId;
            return new EventBuilder(_name, _lineage, new Dictionary<string, string> { { "session_id", _sessionId } });
        }

        /// <summary>
        /// Splits a text into chunks and creates a set of parameters. The amount of parameters
        /// per family is controlled by maxDataParams and the count of parameters is kept
        /// in a _count parameter.
        /// </summary>
        /// <param name="eventData">If specified, the parameters are added to this container.</param>
        /// <param name="dataName">The parameter name.</param>
        /// <param name="value">The text to split into segments.</param>
        /// <param name="maxDataParams">The max count of final parameters. If number of parameters is equal to this value
        /// the remaining text is discarded.</param>
        private static IDictionary<string, string> LargeDataToParam(IDictionary<string, string> eventData, string dataName, string value, int maxDataParams = MAX_DATA_PARAMS)
        {
            // When a container is given the parameters are added to it directly, so the caller's
            // dictionary is changed.
            var customDimensionParams = eventData ?? new Dictionary<string, string>();
            // Whitespace-only text becomes empty and yields no chunks, so nothing is added, not
            // even a _count parameter.
            var chunkedData = ChunkString(string.IsNullOrWhiteSpace(value) ? string.Empty : value);
            try
            {
                // Take(1) keeps only the first group of maxDataParams chunks; e.g. 4000 characters
                // gives 40 chunks, of which 35 are kept and 500 characters are dropped.
                foreach (var chunk in EnumerableExtension.Chunk(chunkedData, maxDataParams).Take(1))
                {
                    var index = 0;

                    foreach (var data in chunk)
                    {
                        var eventDataName = string.Format("{0}{1}{2}", dataName, VALUE_SUFFIX, index++);
                        // Add throws if the key already exists; the catch below then stops,
                        // leaving any chunks added before the failure and no _count entry.
                        customDimensionParams.Add(eventDataName, data);
                    }

                    // The count is the number of chunks written, e.g. 250 characters gives
                    // value0..value2 and a count of "3".
                    customDimensionParams.Add(dataName + COUNT_SUFFIX, string.Format("{0}", index));
                }
            }
            catch (Exception)
            {
                //Conversion failed. Skip the "description"
            }

            return customDimensionParams;
        }

        /// <summary>
        /// Split a string into chunks.
        /// </summary>
        /// <param name="data">The string to split.</param>
        /// <param name="maxChunkSize">Chunk size.</param>
        /// <returns>An enumerator of the chunks of <paramref name="data"/>.</returns>
        private static IEnumerable<string> ChunkString(string data, int maxChunkSize = MAX_PARAM_LENGTH)
        {
            var i = 0;

            // The last chunk is shorter when the length is not a multiple of the chunk size; an
            // empty string yields no chunks.
            while (i < data.Length)
            {
                yield return data.Substring(i, Math.Min(maxChunkSize, data.Length - i));
                i += maxChunkSize;
            }
        }

        /// <summary>
        /// Builds a new <see cref="IEvent"/>.
        /// </summary>
        /// <returns>A new hit.</returns>
        public IEvent Build(string eventId)
        {
            IEvent returnEvent = new Event(_name, eventId);

            // Ancestors are replayed first, so a later builder's value replaces an earlier one
            // with the same key.
            foreach (var builder in _lineage)
            {
                if (builder.EventData != null && builder.EventData.Count > 0)
                {
                    foreach (var eventData in builder.EventData)
                    {
                        // Each pair goes through Event.AddParam, so names are repaired and
                        // anything past the parameter limit is dropped with a recorded issue.
                        returnEvent.AddParam(eventData.Key, eventData.Value);
                    }
                }
            }
            // The shared session id is added only when no builder set one; if none was ever set it
            // is the empty string.
            if (returnEvent.EventParameters.TryGetValue("session_id", out object sessionString) == false)
            {
                returnEvent.AddParam("session_id", _sessionId);
            }
            return returnEvent;
        }
    }
}
