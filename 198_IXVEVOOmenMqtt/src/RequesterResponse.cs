/*
 * The requester used for direct-call replies, pairing the user id with an AdditionalProps that
 * holds the reply text. ResponseNotification requires this type.
 */
namespace IXVEVO.Omen.Mqtt
{
    using System;
    using IXVEVO.Omen.Mqtt.DirectCalling;
    using Newtonsoft.Json;

    [Serializable]
    public class RequesterResponse : Requester
    {
        public RequesterResponse(string userId, AdditionalProps properties) : base(userId)
        {
            AdditionalProps = properties;
        }

        [JsonProperty]
        public AdditionalProps AdditionalProps { get; set; }
    }
}
