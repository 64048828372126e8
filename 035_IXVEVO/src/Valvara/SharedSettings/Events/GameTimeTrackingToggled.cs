using Prism.Events;

namespace IXVEVO.Valvara.SharedSettings.Events
{
    public class GameTimeTrackingToggled : PubSubEvent<bool>
    {
    }
}
