/*
 * Checks GA4 limits and naming rules for events, parameters and user properties, returning issue
 * text instead of failing, and repairs in place where it can. A valid name starts with an ASCII
 * letter and holds only letters, digits and underscores. Repair cuts a name to its limit, drops
 * leading non-letters and strips other characters, while values are only truncated. In the
 * combined check-and-repair methods the count check comes first, and only a count overflow makes
 * them report failure. CheckValidParam throws instead of repairing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace GoogleAnalytics
{
    public class RequestValidator
    {
        /// <summary>
        /// Limits used by the checks below; a count limit is exceeded only when the count passed in
        /// is strictly greater.
        /// </summary>
        public const int MAX_EVENTS_IN_REQUEST = 20;
        const int MAX_EVENT_NAME_LENGTH = 40;
        const int MAX_USER_PROPERTY_NAME_LENGTH = 24;
        const int MAX_USER_PROPERTY_VALUE_LENGTH = 36;
        const int MAX_PARAM_NAME_LENGTH = 40;
        public const int MAX_PARAM_VALUE_LENGTH = 100;
        public const int MAX_PARAMS = 125;
        public const int MAX_USER_PROPERTIES_IN_EVENT = 100;


        /// <summary>
        /// count is the parameter count including the new one. Only an exceeded count returns
        /// false, and name and value are then left untouched. An invalid name or an over-long value
        /// still returns true, with the repaired pair written back and message describing the
        /// problem; for example, "9_ab-c" comes back as "abc".
        /// </summary>
        public static bool CheckParamAndRepair(int count, ref string name, ref string value, out string message)
        {
            message = string.Empty;
            bool validCheck = false;
            var paramCheck = CheckMaxParamCount(count);
            if (paramCheck.Length > 0)
            {
                message = paramCheck;
                return validCheck;
            }

            validCheck = true;
            paramCheck = CheckParamIsValid(name, value);
            if (paramCheck.Length > 0)
            {
                message = paramCheck;
                var repaired = RepairParam(name, value);
                name = repaired.Key;
                value = repaired.Value;
            }

            return validCheck;
        }

        /// <summary>
        /// Returns the issues found and rewrites name through RepairName when either check fails; a
        /// valid 45-character name is cut to its first 40 characters.
        /// </summary>
        public static string CheckEventNameAndRepair(ref string name)
        {
            StringBuilder message = new StringBuilder();
            if (!IsValidName(name))
            {
                message.AppendLine("Invalid event name: " + name + ". May only contain alpha-numeric characters and underscores, and must start with an alphabetic character.");
            }

            if (name?.Length > MAX_EVENT_NAME_LENGTH)
            {
                message.AppendLine(string.Format("Event name: {0} length limit is exceeded. Max limit: {1}", name, MAX_EVENT_NAME_LENGTH));
            }

            if (message.Length > 0)
            {
                name = RepairName(name, MAX_EVENT_NAME_LENGTH);
            }

            return message.ToString();
        }

        /// <summary>
        /// Checks that param is valid. It doesn't replace the invalid param. It will throw System.Exception exception with details.
        /// </summary>
        /// <param name="paramCount"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string CheckValidParam(int paramCount, string name, string value)
        {
            // Unlike CheckParamAndRepair, it throws ArgumentException with the text of the first
            // check that fails, and returns an empty string when both pass.
            var message = CheckMaxParamCount(paramCount);

            if (message.Length > 0)
            {
                throw new ArgumentException(message);
            }

            message = CheckParamIsValid(name, value);
            if (message.Length > 0)
            {
                throw new ArgumentException(message);
            }

            return string.Empty;
        }

        /// <summary>
        /// Checks the events count against the limit of events in a request.
        /// </summary>
        /// <param name="eventCount"></param>
        /// <returns>A message if the limit is exceeded, empty otherwise.</returns>
        public static string CheckMaxEventsCount(int eventCount)
        {
            // Called with the count after adding, so 20 events pass and a 21st is refused.
            if (eventCount > MAX_EVENTS_IN_REQUEST)
            {
                string messageString = string.Format("Event limit is exceeded. Events count: {0} Max limit: {1}", eventCount, MAX_EVENTS_IN_REQUEST);
                return messageString;
            }
            return string.Empty;
        }


        /// <summary>
        /// Check if a user property exists in data. If it does and its value is not valid it will be replaced by replacement argument.
        /// </summary>
        /// <param name="propName"></param>
        /// <param name="replacement"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string CheckAndFixUserProperty(string propName, string replacement, IDictionary<string, string> data)
        {
            // A missing key, or a null, empty or whitespace value, is replaced by replacement, and
            // the key is added when it was absent; the returned text says which case applied.
            string message = string.Empty;
            var result = data.TryGetValue(propName, out string success);
            if (result)
            {
                if (string.IsNullOrWhiteSpace(success))
                {
                    message = "User property " + propName + " value is empty.";
                }
            }
            else
            {
                message = "User property " + propName + " was not found.";
            }

            if (message.Length > 0)
            {
                data[propName] = replacement;
            }
            return message;
        }

        /// <summary>
        /// Validates user properties as per Google Analytics practices and assigns new values if needed.
        /// </summary>
        /// <param name="newEvent"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string CheckLaunchDeviceInfoDimensions(IEvent newEvent, IDictionary<string, string> data)
        {
            string message = string.Empty;
            StringBuilder sbMessage = new StringBuilder();

            // Only an event named event_Launch whose action parameter is the string DeviceInfo is
            // checked; EventBuilder.CreateCustomEvent produces that from category Launch and
            // action DeviceInfo.
            if (newEvent.Name == "event_Launch")
            {
                var result = newEvent.EventParameters.TryGetValue("action", out var action);
                if (result)
                {
                    var actionString = action != null ? Convert.ToString(action) : string.Empty;
                    if (actionString == "DeviceInfo")
                    {
                        // Replacement values come from ServiceManager.CurrentInstance, and data is
                        // changed in place, so the caller sees the filled values.
                        var appendMessage = CheckAndFixUserProperty("country_from_os", ServiceManager.CurrentInstance.OSCountryName, data);
                        if (sbMessage.Length > 0 && appendMessage.Length > 0)
                        {
                            sbMessage.Append(", ");
                        }
                        // AppendLine runs even for an empty result, so the buffer can hold only a
                        // line break; the Trim below keeps that from counting as an issue.
                        sbMessage.AppendLine(appendMessage);
                        appendMessage = CheckAndFixUserProperty("platform_name", ServiceManager.CurrentInstance.PlatformName, data);
                        if (sbMessage.Length > 0 && appendMessage.Length > 0)
                        {
                            sbMessage.Append(", ");
                        }
                        sbMessage.AppendLine(appendMessage);
                        if (sbMessage.ToString().Trim().Length > 0)
                        {
                            message = "event_Launch action: DeviceInfo had validation issues: " + sbMessage.ToString().Trim();
                        }
                    }
                }
            }

            return message;
        }

        /// <summary>
        /// Checks the user property count against the limit of user properties.
        /// </summary>
        /// <param name="userPropertyCount"></param>
        /// <returns>A message if the limit is exceeded, empty otherwise.</returns>
        public static string CheckMaxUserPropertyCount(int userPropertyCount)
        {
            // Exceeded only above 100; AddUserProperty passes Count + 1, while
            // CheckValidAndRepairUserProperty passes the plain count.
            if (userPropertyCount > MAX_USER_PROPERTIES_IN_EVENT)
            {
                string messageString = string.Format("User property limit is exceeded. User property count: {0} Max limit : {1}", userPropertyCount, MAX_USER_PROPERTIES_IN_EVENT);
                return messageString;
            }
            return string.Empty;
        }

        /// <summary>
        /// Checks the user properties and repairs invalid names and values.
        /// </summary>
        /// <param name="userPropertyCount"></param>
        /// <param name="data"></param>
        /// <param name="message"></param>
        /// <returns>False if the user property limit is exceeded.</returns>
        public static bool CheckValidAndRepairUserProperty(int userPropertyCount, IDictionary<string, string> data, out string message)
        {
            // The count check uses the count passed in, not one more, so with 101 stored
            // properties it fails and data is left alone. Otherwise it returns true, and when any
            // name or value breaks a rule, every entry is repaired in place and message lists the
            // issues.
            message = string.Empty;

            var result = CheckMaxUserPropertyCount(userPropertyCount);
            if (result.Length > 0)
            {
                message = result;
                return false;
            }

            result = CheckValidUserPropertyData(data);
            if (result.Length > 0)
            {
                message = result;
                RepaireUserPropertyData(data);
            }
            return true;
        }

        /// <summary>
        /// Validates if data dictionary contains key value pairs appropriate to Google Analytics recommended formats
        /// </summary>
        /// <param name="data"></param>
        /// <returns>The validation issues, empty if valid</returns>
        static string CheckValidUserPropertyData(IDictionary<string, string> data)
        {
            StringBuilder message = new StringBuilder();
            // check that each value pair has a string key of n-chars length
            foreach (var pair in data)
            {
                // All three checks run for each pair, so one property can add several lines.
                if (pair.Key?.Length > MAX_USER_PROPERTY_NAME_LENGTH)
                {
                    message.AppendLine(string.Format("User property name : {0} length limit is exceeded. Max limit {1}", pair.Key, MAX_USER_PROPERTY_NAME_LENGTH));
                }
                if (!IsValidName(pair.Key))
                {
                    message.AppendLine(", Invalid user property name: " + pair.Key + ". May only contain alpha-numeric characters and underscores, and must start with an alphabetic character.");
                }
                if (pair.Value?.Length > MAX_USER_PROPERTY_VALUE_LENGTH)
                {
                    message.AppendLine(string.Format("Value length limit for user property name : {0}, value : {1} is exceeded. Max limit: {2}", pair.Key, pair.Value, MAX_USER_PROPERTY_VALUE_LENGTH));
                }
            }
            return message.ToString();
        }

        static void RepaireUserPropertyData(IDictionary<string, string> data)
        {
            // A snapshot lets entries be removed and re-added while iterating. Values are cut to
            // 36 characters and null becomes empty. A name that changes is re-inserted under the
            // repaired key, and with a Dictionary, Add throws if that key is already present.
            var propEnumerator = data.ToList();
            foreach (var item in propEnumerator)
            {
                var repairedValue = item.Value?.Substring(0, Math.Min(MAX_USER_PROPERTY_VALUE_LENGTH, item.Value.Length)) ?? string.Empty;
                var repairedName = RepairName(item.Key, MAX_USER_PROPERTY_NAME_LENGTH);
                if (!repairedName.Equals(item.Key))
                {
                    data.Remove(item.Key);
                    data.Add(repairedName, repairedValue);
                }
                else
                {
                    data[item.Key] = repairedValue;
                }
            }
        }

        /// <summary>
        /// Exceeded only above MAX_PARAMS: a count of 125 passes and 126 fails.
        /// </summary>
        static string CheckMaxParamCount(int paramCount)
        {
            if (paramCount > MAX_PARAMS)
            {
                string messageString = string.Format("Param count limit is exceeded. Params Count: {0} max limit: {1}", paramCount, MAX_PARAMS);
                return messageString;
            }
            return string.Empty;
        }

        /// <summary>
        /// Collects every issue instead of stopping at the first; an empty result means the pair is
        /// valid.
        /// </summary>
        static string CheckParamIsValid(string name, string value)
        {
            StringBuilder message = new StringBuilder();
            if (string.IsNullOrEmpty(name))
            {
                message.AppendLine(", Param name: name not specified.");
            }

            if (name?.Length > MAX_PARAM_NAME_LENGTH)
            {
                message.AppendLine(string.Format("Param name: {0} length limit is exceeded. Max limit: {1}", name, MAX_PARAM_NAME_LENGTH));
            }

            if (!IsValidName(name))
            {
                message.AppendLine(", Invalid param name: " + name + ". May only contain alpha-numeric characters and underscores, and must start with an alphabetic character.");
            }

            if (value?.Length > MAX_PARAM_VALUE_LENGTH)
            {
                message.AppendLine(string.Format(", Param value length limit exceeded for param name: {0}, value: {1}, Max limit {2}", name, value, MAX_PARAM_VALUE_LENGTH));
            }
            return message.ToString();
        }

        static bool IsValidName(string name)
        {
            // Requires a leading ASCII letter followed by letters, digits or underscores, so an
            // empty string or one starting with a digit or underscore fails.
            Regex r = new Regex("^[A-Za-z][A-Za-z0-9_]*$");
            if (r.IsMatch(name))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shortens name value pair to maxLen and removes invalid characters
        /// </summary>
        /// <param name="name"></param>
        /// <param name="maxLen"></param>
        /// <returns></returns>
        static string RepairName(string name, int maxLen)
        {
            // Truncation happens before cleaning, so the result can be shorter than maxLen. For
            // example, "9_ab-c" loses "9_" as leading non-letters and then "-", giving "abc". A
            // null name becomes empty.
            var repaired = name?.Substring(0, Math.Min(maxLen, name.Length)) ?? string.Empty;
            repaired = Regex.Replace(repaired, @"^([^a-zA-Z]*)(.*)", "$2");
            repaired = Regex.Replace(repaired, "[^a-zA-Z0-9_]", "");
            return repaired;

        }

        static KeyValuePair<string, string> RepairParam(string name, string value)
        {
            var repairedName = RepairName(name, MAX_PARAM_NAME_LENGTH);
            // A value over MAX_PARAM_VALUE_LENGTH keeps its first 100 characters, and null becomes
            // an empty string.
            var repairedValue = value?.Substring(0, Math.Min(MAX_PARAM_VALUE_LENGTH, value.Length)) ?? string.Empty;
            return new KeyValuePair<string, string>(repairedName, repairedValue);
        }
    }
}
