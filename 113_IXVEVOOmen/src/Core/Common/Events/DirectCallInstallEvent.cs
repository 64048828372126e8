using Prism.Events;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Asks for the install started from a direct call; the payload is the caller's user id.
    /// </summary>
    public class DirectCallInstallEvent : PubSubEvent<string> { }
}
