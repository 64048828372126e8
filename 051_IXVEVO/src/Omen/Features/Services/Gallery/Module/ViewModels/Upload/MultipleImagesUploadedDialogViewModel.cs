/*
 * View model for the dialog shown after several images are uploaded. OK returns the panel to
 * MyUploadsPage, announces that the multi-upload flow has ended, and closes the dialog. Opening
 * the dialog records an analytics page view.
 */
using IXVEVO.Omen.Features.Services.Gallery.Module.Utility;
using Prism.Commands;
using Prism.Events;
using Prism.Services.Dialogs;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.DialogAware;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Module.Events;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload
{
    public class MultipleImagesUploadedDialogViewModel : DialogAwareBindableBase
    {
        private readonly IEventAggregator _eventAggregator;

        public DelegateCommand OkCommand { get; set; }

        public MultipleImagesUploadedDialogViewModel() : base()
        {
            _eventAggregator = Mediator.EventAggregator;
            OkCommand = new DelegateCommand(OkCommandExecute);
        }

        internal virtual void OkCommandExecute()
        {
            // Published before closing, so the upload panel navigates to MyUploadsPage while the
            // dialog is still open.
            _eventAggregator.Publish<GotoMyUploadPageEvent>();
            _eventAggregator.Publish<NavigateFromMultipleUploadNewWallpaperEvent>();
            RaiseRequestCloseEvent();
        }

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            base.OnDialogOpened(parameters);
            // Records a view of /GalleryThankYouForUploading for the gallery module each time the
            // dialog opens.
            AnalyticsLocator.AnalyticsService.AnaLibTrackEvent.SetCurrentViewAndTrackView(AnalyticsConstantsImageGalleryModule.GalleryModule, "/GalleryThankYouForUploading");
        }
    }
}
