using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Events
{
    /// <summary>
    /// Event to indicate if release notes dialog should be visible
    /// </summary>
    public sealed class ShowReleaseNotesDialogEvent : PubSubEvent<string>
    {
    }
}
