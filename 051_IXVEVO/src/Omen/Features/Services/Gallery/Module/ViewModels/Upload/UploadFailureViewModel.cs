/*
 * Backs an upload-failure dialog. OnDialogOpened copies two message texts and two flags from the
 * dialog parameters into bindable properties, and the two commands act on them afterward.
 * OkCommand branches on IsUploadLimitExceed. When the flag is false, it publishes a feature
 * navigation event from the gallery control to the upload control, tracks an image-quality
 * analytics event and leaves the dialog open. When the flag is true, it publishes the my-uploads
 * navigation event and closes the dialog. NavigateToMyUploadCommand goes to my uploads, tracks a
 * link-click event and closes; both commands use the aggregator taken from the shared mediator
 * unless SetEventAgg replaced it.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Services.Dialogs;
using System;
using Analytics = IXVEVO.Omen.Core.Analytics.AnalyticsLocator;
using GalleryResources = IXVEVO.Omen.Features.Services.Gallery.Module.Properties.Resources;
using CommonEvents = IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.DialogAware;
using IXVEVO.Omen.Core.Common.Extensions;
#nullable disable
namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload
{
    public class UploadFailureViewModel:DialogAwareBindableBase
    {
        #region Member Variables

        private IEventAggregator _eventAggregator;
        /// <summary>
        /// Starts with the resource failure text, but OnDialogOpened overwrites it with an empty
        /// string when the parameters lack the key, so the default survives only if the dialog
        /// opens with null parameters.
        /// </summary>
        private string _uploadFailureTextMsg = GalleryResources.UploadFailureText;
        private bool _isUploadLimitExceed;
        private bool _isFailureDialogVisible = false;
        private string _uploadConsumedQuotaFreeupText;
        #endregion


        #region Public Properties


        public virtual bool IsUploadLimitExceed
        {
            get => _isUploadLimitExceed;
            set => SetProperty(ref _isUploadLimitExceed, value);
        }


        /// <summary>
        /// Raises a change notification on every set, even for an unchanged value, whereas
        /// IsUploadLimitExceed goes through SetProperty, which skips equal values.
        /// </summary>
        public virtual bool IsFailureDialogVisible
        {
            get => _isFailureDialogVisible;
            set
            {
                _isFailureDialogVisible = value;
                RaisePropertyChanged(nameof(IsFailureDialogVisible));
            }
        }
        public DelegateCommand OkCommand { get; set; }

        public DelegateCommand NavigateToMyUploadCommand { get; set; }

        public string UploadFailureTextMsg
        {
            get { return _uploadFailureTextMsg; }
            set
            {
                _uploadFailureTextMsg = value;
                RaisePropertyChanged(nameof(UploadFailureTextMsg));
            }
        }
        public string UploadConsumedQuotaFreeupText
        {
            get { return _uploadConsumedQuotaFreeupText; }
            set
            {
                _uploadConsumedQuotaFreeupText = value;
                RaisePropertyChanged(nameof(UploadConsumedQuotaFreeupText));
            }
        }

        #endregion

        #region Constructors

        public UploadFailureViewModel()
        {
            _eventAggregator = CommonEvents.Mediator.EventAggregator;
            OkCommand = new DelegateCommand(OkCommandExecute);
            NavigateToMyUploadCommand = new DelegateCommand(NavigateToMyUploadCommandExecute);
        }
        public override void OnDialogOpened(IDialogParameters parameters)
        {
            // With null parameters every property keeps its previous value; with parameters, a
            // missing key falls back to empty text or false.
            if (parameters != null)
            {
                UploadFailureTextMsg = parameters.TryGetValue("UploadFailureTextMsg", out string textMsg) ? textMsg : string.Empty ;
                UploadConsumedQuotaFreeupText = parameters.TryGetValue("UploadConsumedQuotaFreeupText", out string freeUpText) ? freeUpText : string.Empty ;
                // A missing key and an explicit false both give false, so with no
                // IsUploadLimitExceed entry OkCommand takes the upload-control path.
                IsUploadLimitExceed = parameters.TryGetValue("IsUploadLimitExceed", out bool currValue) && currValue;
                IsFailureDialogVisible = parameters.TryGetValue("IsFailureDialogVisible", out bool currStatus) && currStatus;
               
            }

        }


        #endregion
        #region Member Functions
        internal virtual void OkCommandExecute()
        {
            // The not-over-limit branch sends the user back to the upload control with an
            // image-quality analytics label and does not close the dialog here.
            if (!IsUploadLimitExceed)
            {
                CommonEvents.OmenPubSubEventBase<IXVEVO.Omen.Core.Common.Events.FeatureInitiatedNavigationEvent, IXVEVO.Omen.Core.Common.Events.FeatureInitiatedNavigationEventArgs>.Instance.Publish(new CommonEvents.FeatureInitiatedNavigationEventArgs("ImageGalleryControlV2", "ImageUploadControl"));
                // A fresh GUID is generated for the first argument on every call, so each tracked
                // event gets its own value.
                Analytics.AnalyticsService.TrackEvent(Guid.NewGuid().ToString(), "Gallery", "UploadFailedImgQuality", "upload_image_resolution", 0, false);
            }
            else
            {
                _eventAggregator.Publish<Events.GotoMyUploadPageEvent>();
                RaiseRequestCloseEvent();
            }
        }
        internal virtual void NavigateToMyUploadCommandExecute()
        {            
            _eventAggregator.Publish<Events.GotoMyUploadPageEvent>();
            Analytics.AnalyticsService.TrackEvent(Guid.NewGuid().ToString(), "Gallery", "UploadLimit", "RemoveImagesLinkClicked", 0, false);
            RaiseRequestCloseEvent();
        }
        /// <summary>
        /// Replaces the aggregator from the mediator; both commands publish through whatever
        /// aggregator is stored when they run, so it must be set before they execute.
        /// </summary>
        internal virtual void SetEventAgg(IEventAggregator eventaggregator)
        {
            _eventAggregator = eventaggregator;
        }
        #endregion
    }
}
