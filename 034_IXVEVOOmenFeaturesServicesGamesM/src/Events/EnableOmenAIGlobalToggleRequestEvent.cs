using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Games.Module.Events
{
    /// <summary>
    /// User correction request event to enable OmenAI global toggle
    /// </summary>
    /// <remarks>
    /// This event is responsible to turn ON global OmenAI toggle,
    /// when turning ON individual OmenAI toggle of the selected game.
    /// </remarks>
    public class EnableOmenAIGlobalToggleRequestEvent : PubSubEvent
    {
    }
}
