using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;

namespace IXVEVO.Omen.Core.UI.Common.Events
{
    /// <summary>
    /// Published when an accessory feature is added to the shell; the payload is the accessory type.
    /// </summary>
    public class InsertAccessoryFeatureEvent : OmenPubSubEventBase<InsertAccessoryFeatureEvent, AccessoryType>
    {
    }
}
