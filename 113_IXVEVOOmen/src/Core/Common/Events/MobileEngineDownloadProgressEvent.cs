using Prism.Events;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Mobile Game Manager Controller notify game engine download progress 
    /// </summary>
    public class MobileEngineDownloadProgressEvent : PubSubEvent<string>
    {
    }
}
