namespace IXVEVO.Omen.ArticunoLightingModule.Models
{
    using IXVEVO.Omen.Core.Common.Events;

    /// <summary>
    /// The event between BG and Lighting module
    /// the generic parameter determine which command the Lighting module will execute.
    /// </summary>
    public class ArticunoLightingEvent<TPayload> : OmenPubSubEventBase<ArticunoLightingEvent<TPayload>, TPayload>
    {
    }
}
