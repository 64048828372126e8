/*
 * Backs a second upload-failure dialog that previews the rejected image and marks two checks,
 * image size and image data size, with an icon each. The constructor starts both icons on the
 * success asset. OnDialogOpened then copies the two size texts, builds a thumbnail from the given
 * file path and applies the exceed flags, whose setters switch the matching icon to the error
 * asset. OkCommand publishes the my-uploads navigation event and closes the dialog, whichever
 * check failed.
 */
using System.Windows.Media.Imaging;
using Prism.Commands;
using Prism.Events;
using Prism.Services.Dialogs;
using System;
using GalleryResources = IXVEVO.Omen.Features.Services.Gallery.Module.Properties.Resources;
using CommonEvents = IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.DialogAware;
using IXVEVO.Omen.Core.Common.Extensions;

#nullable disable
namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload
{
    public class UploadFailureViewModelV2 : DialogAwareBindableBase
    {
        private readonly IEventAggregator _eventAggregator;
        private bool _isUploadImageSizeExceed;
        private bool _isUploadImageDataSizeExceed;
        private string _imageSize;
        private string _imageDataSize;
        private bool _isFailureDialogVisible;
        private Uri _imageSizeIcon;
        private Uri _imageDataSizeIcon;
        private BitmapImage _uploadingImage;
        /// <summary>
        /// Pack URIs to image assets inside this module's assembly; the exceed flags pick between
        /// them per check.
        /// </summary>
        private readonly Uri _validIconUri = new("pack://application:,,,/IXVEVO.Omen.Features.Services.Gallery.Module;component/Assets/icon_upload_success.png", UriKind.Absolute);
        private readonly Uri _invalidIconUri = new("pack://application:,,,/IXVEVO.Omen.Features.Services.Gallery.Module;component/Assets/icon_upload_error.png", UriKind.Absolute);
        public bool IsUploadImageSizeExceed
        {
            get => _isUploadImageSizeExceed;
            set
            {
                SetProperty(ref _isUploadImageSizeExceed, value);
                // The property is read back after SetProperty, so only a true value switches to
                // the error icon; setting false leaves whichever icon is already shown.
                if (IsUploadImageSizeExceed)
                {
                    ImageSizeIcon = _invalidIconUri;
                }
            }
        }

        public bool IsUploadImageDataSizeExceed
        {
            get => _isUploadImageDataSizeExceed;
            set
            {
                SetProperty(ref _isUploadImageDataSizeExceed, value);
                // Same rule as the image-size flag, applied to the data-size icon independently,
                // so one check can show success while the other shows error.
                if (IsUploadImageDataSizeExceed)
                {
                    ImageDataSizeIcon = _invalidIconUri;
                }
            }
        }

        public string ImageSize
        {
            get => _imageSize;
            set => SetProperty(ref _imageSize, value);
        }

        public string ImageDataSize
        {
            get => _imageDataSize;
            set => SetProperty(ref _imageDataSize, value);
        }

        public BitmapImage UploadingImage
        {
            get => _uploadingImage;
            set => SetProperty(ref _uploadingImage, value);
        }

        public Uri ImageSizeIcon
        {
            get => _imageSizeIcon;
            set => SetProperty(ref _imageSizeIcon, value);
        }
        
        public Uri ImageDataSizeIcon
        {
            get => _imageDataSizeIcon;
            set => SetProperty(ref _imageDataSizeIcon, value);
        }

        /// <summary>
        /// Notifies on every set, unlike the other properties here, which use SetProperty and skip
        /// unchanged values.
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

        /// <summary>
        /// Both icons start as success, so a check whose flag is absent from the parameters shows
        /// as passed.
        /// </summary>
        public UploadFailureViewModelV2()
        {
            _eventAggregator = CommonEvents.Mediator.EventAggregator;
            OkCommand = new DelegateCommand(OkCommandExecute);
            ImageSizeIcon = _validIconUri;
            ImageDataSizeIcon = _validIconUri;
        }

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            if (parameters != null)
            {
                ImageSize = parameters.GetValue<string>("ImageSize");
                ImageDataSize = parameters.GetValue<string>("ImageDataSize");
                var imagePath = parameters.GetValue<string>("ImagePath");
                var imageBitmapImage = new BitmapImage(new Uri("file:///" + imagePath, UriKind.Absolute));
                imageBitmapImage.DecodePixelWidth = 352;
                imageBitmapImage.DecodePixelHeight = 200;
                UploadingImage = imageBitmapImage;

                // Each exceed flag is assigned only when its key is present; an absent key keeps
                // the flag false and its icon on success from the constructor.
                if (parameters.TryGetValue("IsUploadImageSizeExceed", out bool isImageSizeExceed))
                {
                    IsUploadImageSizeExceed = isImageSizeExceed;
                }
                if (parameters.TryGetValue("IsUploadImageDataSizeExceed", out bool isImageDataSizeExceed))
                {
                    IsUploadImageDataSizeExceed = isImageDataSizeExceed;
                }
                // Unlike the exceed flags, visibility is always overwritten: an absent key and
                // false both give false.
                IsFailureDialogVisible = parameters.TryGetValue("IsFailureDialogVisible", out bool currStatus) && currStatus;
            }
        }

        /// <summary>
        /// The only exit path: every OK press goes to the my-uploads page and then closes the
        /// dialog.
        /// </summary>
        internal virtual void OkCommandExecute()
        {
            _eventAggregator.Publish<Events.GotoMyUploadPageEvent>();
            RaiseRequestCloseEvent();
        }
    }
}
