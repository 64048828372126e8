/*
 * Builds a direct-calling notification whose category and subcategory are fixed to DIRECT_CALLING
 * and CANCEL, so callers supply only identity, timing, requester and visibility.
 */
namespace IXVEVO.Omen.Mqtt
{
    using System;
    using Newtonsoft.Json;

    [Serializable]
    public class CancelNotification : BaseNotification
    {
        public CancelNotification(
        string id, 
        string userID, 
        string origin, 
        string epoch, 
        string expired, 
        Requester requester, 
        bool clientVisibility) 
            : base(id, userID, origin, IXVEVO.Omen.Mqtt.Category.DIRECT_CALLING, DirectCallSubCategory.CANCEL, requester, epoch, expired, clientVisibility)
        {
        }
    }
}
