/*
 * Runs the image-cropping dialog. OnDialogOpened takes the image to display and the path of its
 * file. CropCommand crops that file on disk, writes the result to the gallery temp cache and
 * closes the dialog with the new path. CancelCommand closes the dialog with a Cancel result and no
 * path.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using IXVEVO.Omen.Core.Common.DialogAware;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.Gallery.Module.Utility;
using Prism.Commands;
using Prism.Services.Dialogs;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload
{
    public class ImageCropViewModel : DialogAwareBindableBase
    {
        #region Private Variables
        private BitmapImage _currentImage;
        private string _filePath;
        private DelegateCommand<Rect?> _cropCommand;
        #endregion

        #region Public Properties

        public BitmapImage CurrentImage
        {
            get => _currentImage;
            set => SetProperty(ref _currentImage, value);
        }

        /// <summary>
        /// Created on first read and cached. Rectangle coordinates are truncated to whole pixels,
        /// so an X of 10.7 becomes 10. If the file is missing, the rectangle is null or any step
        /// throws, for example a crop area outside the bitmap, the failure is logged. The dialog
        /// still closes with OK and an empty croppedFilePath, so the receiver has to check for an
        /// empty path.
        /// </summary>
        public DelegateCommand<Rect?> CropCommand
        {
            get
            {
                return _cropCommand ?? (_cropCommand = new DelegateCommand<Rect?>(
                    rectObj =>
                    {
                        var croppedImagePath = string.Empty;
                        try
                        {
                            if (File.Exists(_filePath))
                            {
                                var rect = rectObj.Value;
                                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(_filePath);
                                var cropArea = new System.Drawing.Rectangle
                                {
                                    X = (int)rect.X,
                                    Y = (int)rect.Y,
                                    Height = (int)rect.Height,
                                    Width = (int)rect.Width
                                };
                                var bmpImage = bitmap.Clone(cropArea, bitmap.PixelFormat);
                                // A fresh GUID file name with the source file's extension keeps
                                // each crop as a separate file in the temp directory.
                                string croppedFilePath = Path.Combine(ImageGalleryUtility.GetGalleryCacheTempDirPath(), $"{Guid.NewGuid()}{Path.GetExtension(_filePath)}");
                                bmpImage.Save(croppedFilePath);
                                bmpImage.Dispose();
                                bitmap.Dispose();
                                // Compression may return a different path, and the returned path
                                // is the one handed back to the caller.
                                croppedFilePath = ImageGalleryUtility.CompressImageIfNeeded(croppedFilePath);
                                croppedImagePath = croppedFilePath;
                            }
                        }
                        catch (Exception exception)
                        {
                            this.LogInfo($"Failed to crop image: {exception.Message}", nameof(CropCommand));
                        }

                        // Pass the file path to the parent view model
                        var result = ButtonResult.OK;
                        var parameters = new DialogParameters { { "croppedFilePath", croppedImagePath } };
                        RaiseRequestCloseEvent(new DialogResult(result, parameters));
                    }));
            }
        }

        /// <summary>
        /// Builds a new command on every read instead of caching one.
        /// </summary>
        public DelegateCommand CancelCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Cancel cropping and return to the parent view model
                    RaiseRequestCloseEvent(ButtonResult.Cancel);
                });
            }
        }
        #endregion

        #region CTOR

        public ImageCropViewModel()
        {
        }

        #endregion
        #region Local Methods
        /// <summary>
        /// Both parameters are optional. A missing "filePath" leaves _filePath null, so File.Exists
        /// returns false and a later crop closes with an empty path.
        /// </summary>
        public override void OnDialogOpened(IDialogParameters parameters)
        {
            base.OnDialogOpened(parameters);
            if (parameters.TryGetValue("image", out BitmapImage image))
            {
                CurrentImage = image;
            }

            if (parameters.TryGetValue("filePath", out string originalFilePath))
            {
                _filePath = originalFilePath;
            }
        }
        #endregion
    }
}
