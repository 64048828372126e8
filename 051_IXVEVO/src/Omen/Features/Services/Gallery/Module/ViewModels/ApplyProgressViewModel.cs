/*
 * Shows a cancel button while a wallpaper apply download runs and hides it when a
 * download-complete event arrives, using the aggregator taken from Mediator unless SetEventAgg
 * replaces it. LoadedCommand subscribes to the completion event and UnloadedCommand unsubscribes,
 * so a completion is only seen between load and unload. The cancel command publishes a cancel
 * event and leaves the button as it is.
 */
using System.Windows;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Features.Services.Gallery.Module.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels
{
    public class ApplyProgressViewModel : BindableBase
    {
        private IEventAggregator _eventAggregator;
        private Visibility _cancelButtonVisibility;

        public DelegateCommand CancelApplyWallpaperDownloadCommand { get; set; }
        public DelegateCommand LoadedCommand { get; set; }
        public DelegateCommand UnloadedCommand { get; set; }
        public virtual Visibility CancelButtonVisibility { get => _cancelButtonVisibility; set => SetProperty(ref _cancelButtonVisibility, value); }

        public ApplyProgressViewModel()
        {
            _eventAggregator = Mediator.EventAggregator;
            this.LoadedCommand = new DelegateCommand(LoadedExecute);
            this.UnloadedCommand = new DelegateCommand(UnloadedExecute);
            this.CancelApplyWallpaperDownloadCommand = new DelegateCommand(() =>
            {
                this._eventAggregator.GetEvent<WallpaperApplyCancelEvent>().Publish();
            });
        }

        /// <summary>
        /// Replace the aggregator before LoadedExecute runs, so that subscribe and unsubscribe
        /// reach the same aggregator.
        /// </summary>
        internal virtual void SetEventAgg(IEventAggregator eventaggregator)
        {
            _eventAggregator = eventaggregator;
        }

        internal void LoadedExecute()
        {
            // Every load resets the button to Visible, so a reloaded view shows it again until the
            // next completion event.
            this.CancelButtonVisibility = Visibility.Visible;
            this._eventAggregator.GetEvent<WallpaperApplyDownloadCompleteEvent>().Subscribe(this.WallpaperApplyDownloadCompleteEventExecute);
        }

        private void UnloadedExecute()
        {
            this._eventAggregator.GetEvent<WallpaperApplyDownloadCompleteEvent>().Unsubscribe(this.WallpaperApplyDownloadCompleteEventExecute);
        }

        internal virtual void WallpaperApplyDownloadCompleteEventExecute()
        {
            // Hidden keeps the button's layout space, unlike Collapsed.
            this.CancelButtonVisibility = Visibility.Hidden;
        }
    }
}
