/*
 * Builds a DIRECT_CALLING/CEASE notification. Unlike the other direct-call types, it takes no
 * requester and passes null, so its Requester property starts out null.
 */
namespace IXVEVO.Omen.Mqtt
{
    using System;

    [Serializable]
    public class CeaseNotification : BaseNotification
    {
        public CeaseNotification(
        string id, 
        string userID, 
        string origin, 
        string epoch, 
        string expired, 
        bool clientVisibility) 
            : base(id, userID, origin, IXVEVO.Omen.Mqtt.Category.DIRECT_CALLING, DirectCallSubCategory.CEASE, null, epoch, expired, clientVisibility)
        {
        }
    }
}
