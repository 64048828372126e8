using System.Windows.Controls;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Event sent when a profile settings have been saved.
    /// </summary>
    public class ProfileSettingsSavedEvent : OmenPubSubEventBase<ProfileSettingsSavedEvent>
    {
    }
}
