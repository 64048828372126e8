/*
 * Backs a confirmation dialog with two commands: CloseCommand asks the host to close it without a
 * result, while YesCommand publishes YesDialogEvent on the shared event aggregator and only then
 * closes it with ButtonResult.OK.
 */
using Prism.Commands;
using Prism.Events;
using IXVEVO.Omen.Core.Common.DialogAware;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.Gallery.Module.Events;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload
{
    public class CancelDialogViewModel : DialogAwareBindableBase
    {
        private readonly IEventAggregator _eventAggregator;

        public DelegateCommand CloseCommand { get; set; }
        public DelegateCommand YesCommand { get; set; }

        public CancelDialogViewModel()
        {
            _eventAggregator = Mediator.EventAggregator;
            // Because of this subscription, publishing NavigateFromUploadNewWallpaperEvent closes
            // the open dialog exactly as if cancel had been clicked.
            _eventAggregator.Subscribe<NavigateFromUploadNewWallpaperEvent>(NavigateFromUploadNewWallpaperExecute);
            CloseCommand = new DelegateCommand(CloseExecute);
            YesCommand = new DelegateCommand(YesCommandExecute);
        }

        private void NavigateFromUploadNewWallpaperExecute()
        {
            CloseExecute();
        }

        /// <summary>
        /// When cancel is clicked,J-2594
        /// </summary>
        internal virtual void CloseExecute()
        {          
            RaiseRequestCloseEvent();
        }

        internal virtual void YesCommandExecute()
        {
            _eventAggregator.Publish<YesDialogEvent>();
            RaiseRequestCloseEvent(Prism.Services.Dialogs.ButtonResult.OK);
        }
    }
}
