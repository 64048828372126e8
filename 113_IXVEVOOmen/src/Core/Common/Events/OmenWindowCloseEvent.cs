using IXVEVO.Omen.Core.Common.Structs;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// The event used when the App is close
    /// </summary>    
    public class OmenWindowCloseEvent : OmenPubSubEventBase<OmenWindowCloseEvent, OmenWindowCloseArgs>
    {
    }
}
