using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.Core.UI.Common.Events
{
    /// <summary>
    /// Published when a module shown in the entire region (welcome, privacy, validation) is done.
    /// </summary>
    public class EntireRegionModuleDoneEvent : OmenPubSubEventBase<EntireRegionModuleDoneEvent>
    {
    }
}
