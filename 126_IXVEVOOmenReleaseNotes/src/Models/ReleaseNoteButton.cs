/*
 * Bindable state for one release-notes button: the text and automation id are fixed at
 * construction, while DefaultSelected and IsEnabled notify bindings when they change.
 */
namespace IXVEVO.Omen.ReleaseNotes.Models
{
    using IXVEVO.Omen.ReleaseNotes.Prism;

    public class ReleaseNoteButton : BindableBase
    {
        private bool _defaultSelected;
        private bool _isEnabled;

        public ReleaseNoteButton(string buttonText, string automationId)
        {
            ButtonText = buttonText;
            AutomationId = automationId;
            // Starts unselected and enabled; these assignments go through the setters, but nothing
            // can have subscribed yet.
            DefaultSelected = false;
            IsEnabled = true;
        }

        public string ButtonText { get; }
        public string AutomationId { get; }

        public bool DefaultSelected
        {
            get => _defaultSelected;
            set => SetProperty(ref _defaultSelected, value);
        }
        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }
    }
}
