using Prism.Events;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Notify that the account info shown to the user (name, avatar) was updated
    /// </summary>
    public class ProfileInfoForDisplayUpdated : PubSubEvent
    {
    }
}
