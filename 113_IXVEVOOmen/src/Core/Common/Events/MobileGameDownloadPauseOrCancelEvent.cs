using Prism.Events;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Mobile Game Manager Controller notify game pause or cancel 
    /// </summary>
    public class MobileGameDownloadPauseOrCancelEvent : PubSubEvent<string>
    {
    }
}
