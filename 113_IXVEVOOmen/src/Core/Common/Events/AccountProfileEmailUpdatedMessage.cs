using Prism.Events;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Notify the shell of the email/username change banner to show or hide
    /// </summary>
    public class AccountProfileEmailUpdatedMessage : PubSubEvent<AccountEmailUpdateInfo>
    {
    }
}
