using Prism.Events;

namespace IXVEVO.Valvara.SharedSettings.Events
{
    public class StartLinkPlatformProcessEvent : PubSubEvent<string>
    {
    }

    /// <summary>
    /// Carries whether the link succeeded.
    /// </summary>
    public class FinishLinkPlatformProcessEvent : PubSubEvent<bool>
    {
    }
}
