/*
 * Holds one GA4 request body: a client id, a microsecond timestamp, user properties and a capped
 * list of events, which JsonSerialize turns into JSON. The constructor takes "cid" out of the data
 * dictionary and adds the first event, and later AddEvent calls append more under a lock. Each
 * added event is checked through RequestValidator, and its data is repaired in place and merged
 * into UserProperties. Every non-empty issue text is logged and also queued as a validation
 * exception event through the service manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GoogleAnalytics.Extensions;
using Newtonsoft.Json;

namespace GoogleAnalytics
{
    /// <summary>
    /// GA4 request holding the events and user properties to send.
    /// </summary>
    public sealed class GA4Request : IGA4Request
    {
        private const string EVENT_DETAILS = "event_details";

        //keys to additional information attached to hit event
        //EVENT_DETAILS | REQUEUE_NAME

        // serializable
        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("timestamp_micros")]
        public string TimestampMicros { get; set; }

        /// <summary>
        /// Null would be left out of the JSON, but the constructor always assigns a dictionary, so
        /// an empty object is written when no properties were added.
        /// </summary>
        [JsonProperty("user_properties", NullValueHandling = NullValueHandling.Ignore)]
        public IDictionary<string, IDictionary<string, string>> UserProperties { get; set; }

        [JsonProperty("events")]
        public List<IEvent> Events { get; set; }


        public static string REQUEUE_NAME { get { return "requeue"; } }

        private IServiceManager ServiceManager { get; set; }

        /// <summary>
        /// Marked JsonIgnore so it never appears in the payload; nothing in this class changes it.
        /// </summary>
        [JsonIgnore]
        public int SendAttempts { get; set; }

        private readonly object _eventsLock = new object();
        /// <summary>
        /// Rebuilt from scratch by each GetValidationIssues call, so it only holds the text for the
        /// most recently added event.
        /// </summary>
        private StringBuilder _userPropValidationIssues = new StringBuilder();

        /// <summary>
        /// Creates a request holding the given event.
        /// </summary>
        /// <param name="serviceManager"></param>
        /// <param name="hitEvent"></param>
        /// <param name="data"></param>
        public GA4Request(IServiceManager serviceManager, IEvent hitEvent, IDictionary<string, string> data)
        {
            // Microseconds since the Unix epoch, truncated and formatted without decimals; for
            // example, 1.5 seconds after the epoch gives "1500000".
            var unixDateTime = Math.Truncate(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMicroseconds()).ToString("0");
            TimestampMicros = unixDateTime ?? "";

            ServiceManager = serviceManager;

            // The client id is sent as the top-level client_id field, so it is removed from the
            // caller's dictionary before AddEvent; otherwise it would become a user property. The
            // dictionary the caller passed is changed.
            var result = data.TryGetValue("cid", out string cid);
            if (result)
            {
                ClientId = cid;
                data.Remove("cid");
            }

            UserProperties = new Dictionary<string, IDictionary<string, string>>();
            Events = new List<IEvent>();
            AddEvent(hitEvent, data);
        }

        /// <summary>
        /// Serialises the request to json.
        /// </summary>
        /// <returns>The request as a json string</returns>
        public string JsonSerialize()
        {
            var serializedVal = JsonConvert.SerializeObject(this);
            return serializedVal;
        }

        /// <summary>
        /// Returns false and leaves the request unchanged when one more event would pass the limit:
        /// with 20 events held, 21 &gt; 20 rejects the next one. Otherwise the event is always
        /// added and true is returned, whatever validation finds.
        /// </summary>
        public bool AddEvent(IEvent newEvent, IDictionary<string, string> data)
        {
            lock (_eventsLock)
            {
                var exceededMaxEvents = RequestValidator.CheckMaxEventsCount(Events.Count + 1);
                if (exceededMaxEvents.Length > 0)
                {
                    return false;
                }
                {
                    Events.Add(newEvent);
                    StringBuilder sbMessage = new StringBuilder();
                    sbMessage.Append(newEvent.GetValidationIssues());
                    if (sbMessage.Length > 0)
                    {
                        sbMessage.Append(", ");
                    }
                    // Runs before AddUserProperty below, so a missing or blank country_from_os or
                    // platform_name is filled into data first, and the filled values are the ones
                    // stored as user properties.
                    sbMessage.Append(RequestValidator.CheckLaunchDeviceInfoDimensions(newEvent, data));
                    LogValidationException(sbMessage.ToString());
                    // AddUserProperty is evaluated first as the argument, repairing and storing
                    // data; its issue text is then wrapped with the event name and id.
                    LogValidationException(GetValidationIssues(newEvent, AddUserProperty(data)));
                }
                return true;
            }
        }


        public string AddUserProperty(IDictionary<string, string> data)
        {
            StringBuilder builder = new StringBuilder();
            bool userPropCountExceeded = false;
            if (data == null || data.Count == 0)
            {
                return string.Empty;
            }

            // Fails only when UserProperties already holds more than the limit; otherwise data may
            // come back with repaired names and truncated values.
            if (RequestValidator.CheckValidAndRepairUserProperty(UserProperties.Count, data, out string message))
            {
                if (!string.IsNullOrWhiteSpace(message))
                {
                    builder.AppendLine(message);
                }
                string result = string.Empty;
                foreach (var item in data)
                {
                    if (item.Key == "cid") continue;
                    if (userPropCountExceeded == false)
                    {
                        // Checks Count + 1 before each insert, even when the key already exists.
                        // With 99 stored and three new keys, the first makes 100 and is added, the
                        // second gives 101 and is reported, and the third is reported without
                        // another check.
                        result = RequestValidator.CheckMaxUserPropertyCount(UserProperties.Count + 1);
                        if (result.Length > 0)
                        {
                            userPropCountExceeded = true;
                            builder.AppendLine(result + ", unable to add property name: " + item.Key);
                            continue;
                        }
                        // A property is stored in the {"value": ...} shape, and a repeated key
                        // overwrites the earlier value.
                        UserProperties[item.Key] = new Dictionary<string, string> { { "value", item.Value } };
                    }
                    else
                    {
                        builder.AppendLine(", unable to add property name: " + item.Key);
                    }

                }
            }
            else
            {
                builder.AppendLine(message);
                Log.Info("AddUserProperty: unable to add user properties. " + message);
            }
            return builder.ToString();
        }


        public string GetRecentValidationIssues()
        {
            return _userPropValidationIssues.ToString();
        }

        /// <summary>
        /// Returns an empty string when message is empty, which makes LogValidationException skip
        /// it; otherwise it prefixes the event name and event_id parameter.
        /// </summary>
        private string GetValidationIssues(IEvent newEvent, string message)
        {
            _userPropValidationIssues.Clear();
            if (!string.IsNullOrEmpty(message))
            {
                _userPropValidationIssues.Append("validation issues when adding event: ");
                try
                {
                    newEvent.EventParameters.TryGetValue("event_id", out object eventIdObject);
                    var eventId = eventIdObject != null ? Convert.ToString(eventIdObject) : string.Empty;
                    _userPropValidationIssues.AppendLine("event name: " + newEvent.Name + ", event Id: " + eventId + ", ");
                }
                catch (Exception ex)
                {
                    Log.Error("There was a problem collecting event details: " + ex.Message);
                }
                _userPropValidationIssues.AppendLine(message);
            }

            return _userPropValidationIssues.ToString();
        }


        private bool RemoveRequeueEvent()
        {
            bool removed = false;
            if (Events?.Count > 0)
            {
                var currentItems = Events.ToList();
                foreach (var item in currentItems)
                {
                    //requeue event is tagged "requeue" only
                    if (item.Name.Equals(REQUEUE_NAME))
                    {
                        Events.Remove(item);
                        removed = true;
                    }
                }
            }
            return removed;
        }

        private string CollectEventDetails()
        {
            StringBuilder message = new StringBuilder();
            message.AppendLine("Events in requeued request");
            if (Events?.Count > 0)
            {
                foreach (var item in Events)
                {
                    try
                    {
                        item.EventParameters.TryGetValue("event_id", out object eventIdObject);
                        var eventId = eventIdObject != null ? Convert.ToString(eventIdObject) : string.Empty;
                        message.AppendLine("event name: " + item.Name + ", event Id: " + eventId);
                    }
                    catch (Exception exc)
                    {
                        Log.Error("There was a problem collecting event details: " + exc.Message);
                    }
                }
            }
            return message.ToString();
        }

        public bool AddRequeueDetails(IDictionary<string, string> requeueInfo)
        {
            bool added = false;
            string requeueDetails = string.Empty;
            lock (_eventsLock)
            {
                try
                {
                    // Values are joined with commas in enumeration order and the trailing comma is
                    // trimmed, so "a" and "b" give "a,b". An empty dictionary adds nothing and
                    // returns false; a null one throws here, and the error is caught and logged.
                    var eventEnumerator = requeueInfo.GetEnumerator();
                    while (eventEnumerator.MoveNext())
                    {
                        requeueDetails = requeueDetails + eventEnumerator.Current.Value + ",";
                    }
                    if (!string.IsNullOrEmpty(requeueDetails))
                    {
                        requeueDetails = requeueDetails.Trim(new[] { ',' });
                        foreach (IEvent ev in Events)
                        {
                            // Every event gets the same "requeue" parameter and goes through its
                            // own parameter checks; for an Event, a value over 100 characters is
                            // cut to 100.
                            ev.AddParam(REQUEUE_NAME, requeueDetails);
                        }
                        added = true;
                    }
                }
                catch (Exception exc)
                {
                    Log.Error("There was a problem creating requeue event: " + exc.Message);
                }
            }
            return added;
        }

        private void LogValidationException(string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                Log.Error(message);
                // The issue text becomes a non-fatal exception event tagged as a validation
                // exception, with a fresh GUID as its id. When a service manager is set, the event
                // is queued with empty data.
                IEvent ev = EventBuilder.CreateException(message, false, true).Build(Guid.NewGuid().ToString());
                ServiceManager?.EnqueueHit(ev, new Dictionary<string, string>());
            }
        }
    }
}
