using Prism.Mvvm;

namespace OMENOverlayLib.ViewModels
{
    /// <summary>
    /// Data context of an overlay widget window: whether the widget is locked (pinned).
    /// </summary>
    public class OverlayWindowViewModel : BindableBase
    {
        private bool _isLocked;

        public bool IsLocked
        {
            get => _isLocked;
            set => SetProperty(ref _isLocked, value);
        }
    }
}
