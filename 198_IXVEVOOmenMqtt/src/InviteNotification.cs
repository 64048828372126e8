/*
 * Builds a DIRECT_CALLING/INVITE notification and attaches an Action on top of the base fields.
 * Here Action means this namespace's Action class, not System.Action. The action is stored after
 * the base constructor has filled the shared fields.
 */
namespace IXVEVO.Omen.Mqtt
{
    using System;
    using Newtonsoft.Json;

    [Serializable]
    public class InviteNotification : BaseNotification
    {
        public InviteNotification(
        string id, 
        string userID, 
        string origin, 
        string epoch, 
        string expired, 
        Requester requester, 
        bool clientVisibility,
        Action action) 
            : base(id, userID, origin, IXVEVO.Omen.Mqtt.Category.DIRECT_CALLING, DirectCallSubCategory.INVITE, requester, epoch, expired, clientVisibility)
        {
            this.Action = action;
        }

        [JsonProperty]
        public Action Action { get; set; }

    }
}
