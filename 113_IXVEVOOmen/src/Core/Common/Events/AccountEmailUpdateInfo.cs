using System.Windows;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Payload of AccountProfileEmailUpdatedMessage: the banner text and whether the banner shows.
    /// </summary>
    public class AccountEmailUpdateInfo
    {
        public string Message { get; set; }

        public Visibility DisableMessage { get; set; }
    }
}
