using IXVEVO.UnifiedLogin.Utilities;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Notify other components that the signed-in user's gamer handle or avatar has changed.
    /// </summary>
    public class AccountInfoChangedEvent : Prism.Events.PubSubEvent<AccountInfo>
    {
    }
}
