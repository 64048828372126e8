using Prism.Events;

namespace IXVEVO.Omen.Core.UI.Common.Events
{
    /// <summary>
    /// Published when the signed-in user has changed the password.
    /// </summary>
    public class UserPasswordChangedEvent : PubSubEvent
    {
    }
}
