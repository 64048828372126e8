using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.PerseusLightingModule.ViewModels
{
    /// <summary>
    /// Define an wrapper for singleton events
    /// </summary>
    /// <typeparam name="TPayload">The payload</typeparam>
    internal sealed class ChassisLightingEvents<TPayload> : OmenPubSubEventBase<ChassisLightingEvents<TPayload>, TPayload>
    {
    }
}
