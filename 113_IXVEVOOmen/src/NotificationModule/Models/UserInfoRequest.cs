using Newtonsoft.Json;
using System.Collections.Generic;

namespace IXVEVO.Omen.NotificationModule.Models
{
    public class UserInfoRequest
    {
        /// <summary>
        /// The attribute is on the private backing field, so the list is serialized under
        /// "userIds".
        /// </summary>
        [JsonProperty("userIds")]
        private List<string> userIds;

        public List<string> RequesterClientIds
        {
            get => userIds;
            set => userIds = value;
        }
    }
}
