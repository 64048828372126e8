using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace IXVEVO.Omen.Features.Services.Notifications.Common.Utilities
{
    /// <summary>
    /// Gives the friendly id to report in analytics for a notification.
    /// </summary>
    public static class FriendlyIdExtractor
    {
        /// <summary>
        /// A plain friendly id is returned as it is. When it holds a JSON object, its "friendlyId"
        /// value (any case) is returned. When it is empty, or is JSON without that value, the
        /// notification id is returned instead.
        /// </summary>
        public static string GetFriendlyIdFromJson(string friendlyId, string id)
        {
            if (string.IsNullOrWhiteSpace(friendlyId))
            {
                return id;
            }

            if (!friendlyId.TrimStart().StartsWith("{", StringComparison.Ordinal))
            {
                return friendlyId;
            }

            try
            {
                var value = JObject.Parse(friendlyId).GetValue("friendlyId", StringComparison.OrdinalIgnoreCase);
                return value != null && !string.IsNullOrWhiteSpace(value.ToString()) ? value.ToString() : id;
            }
            catch (JsonException)
            {
                return id;
            }
        }
    }
}
