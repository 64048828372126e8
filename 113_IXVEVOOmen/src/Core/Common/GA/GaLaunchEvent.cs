using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.Core.Common.GA
{
    /// <summary>
    /// Published when the analytics consent has been settled, so analytics launch tracking can start.
    /// </summary>
    public class GaLaunchEvent : OmenPubSubEventBase<GaLaunchEvent>
    {
        public GaLaunchEvent()
        {
        }
    }
}
