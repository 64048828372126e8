using System.Windows.Controls;
using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Services.Launch.Module.ViewModels
{
    /// <summary>
    /// View model of the carousel on the launch page; its view hands it the progress bar that
    /// shows how long the current slide has left.
    /// </summary>
    public class CarouselControlViewModel : BindableBase
    {
        private ProgressBar _progressBar;

        public ProgressBar ProgressBar
        {
            get => _progressBar;
            set => SetProperty(ref _progressBar, value);
        }
    }
}
