/*
 * Builds a DIRECT_CALLING/RESPONSE notification whose requester must be a RequesterResponse, so
 * the reply text travels inside the requester's AdditionalProps. Responses lists reply strings as
 * static readonly fields.
 */
namespace IXVEVO.Omen.Mqtt
{
    using System;
    using Newtonsoft.Json;

    [Serializable]
    public class ResponseNotification : BaseNotification
    {
        public ResponseNotification(
        string id, 
        string userID, 
        string origin, 
        string epoch, 
        string expired, 
        RequesterResponse requester, 
        bool clientVisibility) 
            : base(id, userID, origin, IXVEVO.Omen.Mqtt.Category.DIRECT_CALLING, DirectCallSubCategory.RESPONSE, requester, epoch, expired, clientVisibility)
        {
        }
    }

    /// <summary>
    /// Nothing here ties these values to AdditionalProps.Response, which accepts any string.
    /// </summary>
    public static class Responses
    {
        public static readonly string ACCEPTED = "ACCEPTED";

        public static readonly string DECLINED = "DECLINED";

        public static readonly string ACCEPTED_INSTALLING = "ACCEPTED_INSTALLING";

        public static readonly string UNANSWERED = "UNANSWERED";

        public static readonly string INSTALLATION_CANCELLED = "INSTALLATION_CANCELLED";
    }
}
