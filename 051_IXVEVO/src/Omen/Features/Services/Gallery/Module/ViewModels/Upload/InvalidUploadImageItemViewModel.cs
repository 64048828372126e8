/*
 * Holds one image for the multi-upload failure list: its path, a decoded thumbnail, size text and
 * dimensions. It also holds two flags that mark whether the pixel size or the byte size was
 * exceeded. Each flag drives its own status icon, and both icons start as the valid icon.
 */
using System;
using System.Windows.Media.Imaging;
using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload
{
    public class InvalidUploadImageItemViewModel : BindableBase
    {
        private bool _isUploadImageSizeExceed;
        private bool _isUploadImageDataSizeExceed;
        /// <summary>
        /// Writing this public field directly skips the thumbnail load and the change notification
        /// that the ImagePath setter performs.
        /// </summary>
        public string _imagePath; 
        private Uri _imageSizeIcon;
        private Uri _imageDataSizeIcon;
        private string _imageSize;
        private string _imageDataSize;
        private BitmapImage _uploadingImage;

        private readonly Uri _validIconUri = new Uri(@"pack://application:,,,/IXVEVO.Omen.Features.Services.Gallery.Module;component/Assets/icon_upload_success.png", UriKind.Absolute);
        private readonly Uri _invalidIconUri = new Uri(@"pack://application:,,,/IXVEVO.Omen.Features.Services.Gallery.Module;component/Assets/icon_upload_error.png", UriKind.Absolute);

        public int ImageWidth { get; set; }

        public int ImageHeight { get; set; }

        public long ImageByteLength { get; set; }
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
        /// <summary>
        /// Runs only when the value actually changes. A non-empty path loads a new thumbnail, while
        /// null or empty just stores the value and keeps the previous UploadingImage.
        /// </summary>
        public string ImagePath 
        { 
            get {
                return _imagePath;
            } 
            set
            {
                if (_imagePath != value)
                {
                    _imagePath = value;
                    if (!String.IsNullOrEmpty(value)) {
                        BitmapImage tmpImage = new BitmapImage();
                        tmpImage.BeginInit();
                        tmpImage.UriSource = new Uri("file:///" + value, UriKind.Absolute);
                        // OnLoad reads the whole image during EndInit, so the file is not held
                        // open afterwards.
                        tmpImage.CacheOption = BitmapCacheOption.OnLoad;
                        tmpImage.DecodePixelWidth = 352;
                        // Because both width and height are set, the thumbnail is decoded at
                        // exactly 352×200 whatever the source aspect ratio is.
                        tmpImage.DecodePixelHeight = 200;
                        tmpImage.EndInit();
                        this.UploadingImage = tmpImage;
                    }
                    this.RaisePropertyChanged("ImagePath");
                }
                }
            }

        
        public BitmapImage UploadingImage
        {
            get => _uploadingImage;
            set => SetProperty(ref _uploadingImage, value);
        }

        public bool IsUploadImageSizeExceed
        {
            get => _isUploadImageSizeExceed;
            set
            {
                SetProperty(ref _isUploadImageSizeExceed, value);

                // The icon switches only when the flag becomes true. Setting it back to false
                // leaves the error icon in place.
                if(IsUploadImageSizeExceed)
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
                if (IsUploadImageDataSizeExceed)
                {
                    ImageDataSizeIcon = _invalidIconUri;
                }
            }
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
        /// Both icons start as the valid icon, and only an exceeded flag replaces one.
        /// </summary>
        public InvalidUploadImageItemViewModel()
        {
            ImageSizeIcon = _validIconUri;
            ImageDataSizeIcon = _validIconUri;
        }
    }
}
