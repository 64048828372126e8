using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;

namespace IXVEVO.Omen.MemoryLightingModule.Events
{
    /// <summary>
    /// Published by the mode views with the mode they belong to; the control view model then shows the saved mode again.
    /// </summary>
    public class FuryMemoryLightingEvents : OmenPubSubEventBase<FuryMemoryLightingEvents, LightingMode>
    {
    }
}
