using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Utilities;
using Prism.Events;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// The event used to notify subscribers whenever the WindowSize has changed (i.e. smallest, larger)
    /// </summary>   

    public struct WindowInfo
    {
        public WindowSize Size { get; set; }
        public int Width { get; set; }

    }

    /// <summary>
    /// The payload pairs the WindowSize category with a separate numeric width.
    /// </summary>
    public class WindowSizeChangeEvent : PubSubEvent<WindowInfo>
    {
    }
}
