namespace IXVEVO.Omen.SharedSettings.ViewModels
{
    using System.Windows.Input;
    using IXVEVO.Omen.SharedSettings.Events;
    using IXVEVO.Omen.SharedSettings.Prism;
    using global::Prism.Commands;

    /// <summary>
    /// AppVersion View Model
    /// </summary>
    public class AppVersionViewModel : BindableBase
    {
        /// <summary>
        /// Gets the DisplayReleaseNotes command
        /// </summary>
        public ICommand DisplayReleaseNotesCommand { get; }

        /// <summary>
        /// Initializes a new instance of <see cref="AppVersionViewModel"/>.
        /// </summary>
        public AppVersionViewModel()
        {
            // The command takes no parameter and is always executable.
            DisplayReleaseNotesCommand = new DelegateCommand(DisplayReleaseNotesExecute);
        }

        /// <summary>
        /// Raise Subscribling Event if there are Click event subscribers.
        /// </summary>
        private void DisplayReleaseNotesExecute()
        {
            // Only forwards the click through the static event; opening the release notes is left
            // to whoever subscribes.
            SharedSettingsEvents.RaiseDisplayReleaseNotesLinkClickEvent();
        }
    }
}
