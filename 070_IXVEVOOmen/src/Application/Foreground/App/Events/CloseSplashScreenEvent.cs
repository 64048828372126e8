using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.Application.Foreground.App.Events
{
    /// <summary>
    /// Published once every module has been initialized, when the splash screen may close.
    /// </summary>
    internal sealed class CloseSplashScreenEvent : OmenPubSubEventBase<CloseSplashScreenEvent> {}
}
