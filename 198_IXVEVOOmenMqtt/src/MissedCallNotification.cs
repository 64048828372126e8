/*
 * Builds a DIRECT_CALLING/MISSEDCALL notification. Callers supply the id, user, origin,
 * timestamps, requester and visibility, and the base call fixes the category pair.
 */
namespace IXVEVO.Omen.Mqtt
{
    using System;

    [Serializable]
    public class MissedCallNotification : BaseNotification
    {
        public MissedCallNotification(
        string id, 
        string userID, 
        string origin, 
        string epoch, 
        string expired, 
        Requester requester, 
        bool clientVisibility) 
            : base(id, userID, origin, IXVEVO.Omen.Mqtt.Category.DIRECT_CALLING, DirectCallSubCategory.MISSEDCALL, requester, epoch, expired, clientVisibility)
        {
        }
    }
}
