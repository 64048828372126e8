using Prism.Events;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Notify that the account email address was changed; the payload is the new address
    /// </summary>
    public class AccountProfileEmailUpdated : PubSubEvent<string>
    {
    }
}
