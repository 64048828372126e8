/*
 * Prism pub/sub event type whose subscribers are handed a string payload.
 */
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Games.Background.Events
{
    public class OmenAIConfigRevertSuccessful : PubSubEvent<string>
    {
        public OmenAIConfigRevertSuccessful()
        {
        }
    }
}
