/*
 * Code-behind for the upload preview, driving an UploadNewWallpaperViewModel received on
 * navigation. Drag handlers show or hide the view model's browse loader and turn drops away once
 * the upload quota is used up; a drop loads the first file, clears any crop and re-measures the
 * image. Measuring reads the bitmap's pixel size and the on-screen size into the view model, and
 * opens the crop adorner at once for an image whose ratio is not accepted. Each crop change maps
 * the on-screen rectangle to bitmap pixels and enables cropping only when size and ratio pass.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utils;
using IXVEVO.Omen.Features.Services.Gallery.Module.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using SystemColors = System.Windows.SystemColors;
using Pen = System.Windows.Media.Pen;
using Brushes = System.Windows.Media.Brushes;
using Prism.Events;
using IXVEVO.Omen.Core.Common.Events;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload
{
    /// <summary>
    /// Interaction logic for UploadImagePreview.xaml
    /// </summary>
    public partial class UploadImagePreview : UserControl, INavigationAware
    {
        LoginUtil _loginUtil;
        /// <summary>
        /// Being virtual, it can be overridden to return another LoginUtil; the base getter creates
        /// one on first read and reuses it after that.
        /// </summary>
        internal virtual LoginUtil loginUtil
        {
            get
            {
                if (_loginUtil == null)
                {
                    _loginUtil = new LoginUtil();
                }
                return _loginUtil;
            }
        }
        /// <summary>
        /// Not cached: each read calls GetUserConsumedQuotaDetails again.
        /// </summary>
        internal virtual OmenUserUploadInfo omenUserUploadInfo
        {
            get
            {
                return loginUtil.GetUserConsumedQuotaDetails();
            }
        }
        private readonly IEventAggregator _eventAggregator;

        public UploadImagePreview()
        {
            InitializeComponent();
            // Taken from the static Mediator.EventAggregator when the control is constructed, not
            // passed in.
            this._eventAggregator = Mediator.EventAggregator;
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Unlike the failure views, the context arrives under UPLOAD_DATA_CONTEXT; the
            // handlers below cast it to UploadNewWallpaperViewModel.
            this.DataContext = navigationContext.Parameters["UPLOAD_DATA_CONTEXT"];

        }
        private void DragBox_Leave(object sender, DragEventArgs e)
        {
            // A data context of another type makes the cast yield null, and the handler then does
            // nothing.
            UploadNewWallpaperViewModel uploadNewWallpaperViewModel = DataContext as UploadNewWallpaperViewModel;

            if (uploadNewWallpaperViewModel is not null)
            {
                uploadNewWallpaperViewModel.BrowseLoaderVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Add Drag enter event to show browse button and disable for Max Upload limit reached
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragBox_Enter(object sender, DragEventArgs e)
        {
            (DataContext as UploadNewWallpaperViewModel).BrowseLoaderVisibility = Visibility.Visible;
            UploadNewWallpaperViewModel uploadNewWallpaperViewModel = DataContext as UploadNewWallpaperViewModel;
            // A used-up quota blocks the drop before the data format is checked, so the no-drop
            // cursor shows for any payload.
            if (uploadNewWallpaperViewModel is not null
                && uploadNewWallpaperViewModel.IsMaxUploadQuotaExausted)
            {
                e.Effects = DragDropEffects.None;
                return;
            }
            // Only file-drop payloads get the copy effect; text or other formats show the no-drop
            // cursor.
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.Copy;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }
        /// <summary>
        /// Add Drop event to set the Image
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DropBox_Drop(object sender, DragEventArgs e)
        {
            UploadNewWallpaperViewModel uploadNewWallpaperViewModel = DataContext as UploadNewWallpaperViewModel;

            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
            {
                // FileDrop data is an array of paths; only the first path is used, so dropping
                // several files loads just the first.
                var selectedFiles = (string[])e.Data.GetData(System.Windows.DataFormats.FileDrop);
                // The quota is checked here as well as on drag enter.
                if (uploadNewWallpaperViewModel is not null && !string.IsNullOrEmpty(selectedFiles[0])
                    && !uploadNewWallpaperViewModel.IsMaxUploadQuotaExausted)
                {
                    uploadNewWallpaperViewModel.SetImageDetails(selectedFiles[0]);
                    // The adorner from the previous image is removed before the new image is
                    // measured.
                    RemoveCropFromCur();
                    uploadNewWallpaperViewModel.ShowCropUI = false;
                    // Called with null arguments to re-measure the new bitmap and, if its ratio is
                    // not accepted, open the crop adorner straight away.
                    UserImage_SizeChanged(null, null);
                    // When the previous image had been cropped and HideCropIcon returns false, the
                    // crop state is reset so the crop icon is offered again.
                    if (uploadNewWallpaperViewModel.IsCropButtonClicked && !uploadNewWallpaperViewModel.HideCropIcon())
                    {
                        uploadNewWallpaperViewModel.IsCropButtonClicked = false;
                        uploadNewWallpaperViewModel.ToggleCropIcon = true;
                    }
                }
            }
            // Runs whether or not a file was accepted, so the loader is hidden after every drop.
            if (uploadNewWallpaperViewModel is not null)
            {
                uploadNewWallpaperViewModel.BrowseLoaderVisibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// _felCur is the element carrying the adorner and _clp is the adorner itself;
        /// AddCropToElement sets both and RemoveCropFromCur clears both.
        /// </summary>
        private FrameworkElement _felCur;
        private CroppingAdorner _clp;


        /// <summary>
        /// Removes the crop adorner from the element
        /// </summary>
        private void RemoveCropFromCur()
        {
            // Does nothing when no adorner is attached; if the element has no adorner layer, both
            // fields keep their values.
            if (_felCur is not null)
            {
                var layer = AdornerLayer.GetAdornerLayer(_felCur);
                if (layer is not null)
                {
                    layer.Remove(_clp);
                    _clp = null;
                    _felCur = null;

                }
            }
        }
        /// <summary>
        /// Add crop adorner to the element
        /// </summary>
        /// <param name="fel"></param>
        /// <returns></returns>
        private Rect AddCropToElement(FrameworkElement fel, int imageHeight)
        {
            // Only one adorner exists at a time, so any existing one is removed before the new one
            // is added.
            if (_felCur is not null)
            {
                RemoveCropFromCur();
            }

            //Calculate cropped aspect ratio based on actual height to native height ratio
            var height = 1080 * fel.ActualHeight / imageHeight;
            // Example: an image 2160 pixels high shown at ActualHeight 540 gives height = 1080 ×
            // 540 / 2160 = 270 and width = 270 × 1.77778 ≈ 480.
            var width = height * 1.77778;
            // The rectangle is centred; for an ActualWidth of 600 the offset is x = (600 − 480) /
            // 2 = 60, and a rectangle wider than the element gives a negative x.
            var x = (fel.ActualWidth - width) / 2;
            var y = (fel.ActualHeight - height) / 2;
            var r = new Rect(x, y, width, height);
            var dl = AdornerLayer.GetAdornerLayer(fel);
            _clp = new CroppingAdorner(fel, r);
            dl.Add(_clp);
            // Subscribed after creation, so CropChanged runs for every later change of the crop
            // rectangle.
            _clp.CropChanged += CropChanged;
            _felCur = fel;
            SetClipColorGrey();
            // The initial rectangle is returned so the caller can hand it to the view model as the
            // first crop details.
            return r;
        }
        /// <summary>
        /// Crop Change event 
        #region CROPADORNERFEATURE

        /// <param name="sender"></param>
        /// <param name="rea"></param>
        void CropChanged(object sender, System.Windows.RoutedEventArgs rea)
        {
            UploadNewWallpaperViewModel uploadNewWallpaperViewModel = DataContext as UploadNewWallpaperViewModel;
            // The adorner passes the new crop rectangle as OriginalSource, in the on-screen
            // coordinates of the image element.
            var cropRectVals = (Rect)rea.OriginalSource;
            //Size based on thecropped image and the display window
            var twoK = new Bitmap(uploadNewWallpaperViewModel.FilePath);
            // Each on-screen value is scaled by bitmap size over displayed size. For example, a
            // bitmap 3840 pixels wide shown 960 wide turns a Left of 60 into 60 × 3840 / 960 =
            // 240, rounded to an int.
            var cropRectSize = new System.Drawing.Rectangle()
            {
                X = (int)Math.Round(cropRectVals.Left * twoK.Width / uploadNewWallpaperViewModel.ViewPointWidth),
                Y = (int)Math.Round(cropRectVals.Top * twoK.Height / uploadNewWallpaperViewModel.ViewPointHeight),
                Width = (int)Math.Round(cropRectVals.Width * (twoK.Width) / uploadNewWallpaperViewModel.ViewPointWidth),
                Height = (int)Math.Round(cropRectVals.Height * twoK.Height / uploadNewWallpaperViewModel.ViewPointHeight)
            };
            twoK.Dispose();
            // Minimum allowed image size and aspect ratio
            var isValidImageSize = ImageGalleryUtility.IsValidImageDimentions(cropRectSize.Width, cropRectSize.Height);
            var isValidImageRatio = ImageGalleryUtility.IsValidImageRatio(cropRectVals.Width, cropRectVals.Height);

            // Resticting the crop area if it is less then Image size or crop ratio
            if (_clp.DisableCropBtns || !isValidImageRatio || !isValidImageSize)
            {
                uploadNewWallpaperViewModel.IsCropButtonEnabled = false;
                uploadNewWallpaperViewModel.IsCropCancelButtonEnabled = true;
            }
            else
            {
                uploadNewWallpaperViewModel.IsCropButtonEnabled = true;
                uploadNewWallpaperViewModel.IsCropCancelButtonEnabled = true;
                uploadNewWallpaperViewModel.SetUpdatedCropDetails(cropRectVals);
            }
            // The border is redrawn around the mask's interior after each change, valid or not.
            _clp.DrawBorderToInteriorRect(_clp.CropMask.RectInterior);
        }
        /// <summary>
        /// Set the color of the Crop to Grey
        /// </summary>
        private void SetClipColorGrey()
        {
            if (_clp is not null)
            {
                //Setting the opacity of the CroppingAdorner border to 40
                var greyColor = System.Windows.Media.Colors.Black; // For RGB 0,0,0
                // An alpha of 102 out of 255 gives 40 percent opacity on black.
                greyColor.A = 102;
                _clp.Fill = new SolidColorBrush(greyColor);
            }
        }

        /// <summary>
        /// Shows Crop adorned
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CropRectDisplayer_Click(object sender, RoutedEventArgs e)
        {
            UploadNewWallpaperViewModel uploadNewWallpaperViewModel = this.DataContext as UploadNewWallpaperViewModel;
            // Sizes the adorner from the view model's Height, sends its first rectangle to the
            // view model and switches the buttons into crop mode. UserImage_SizeChanged also calls
            // this with null arguments and then hides the cancel button again.
            var cropRect = AddCropToElement(UserImage as FrameworkElement, uploadNewWallpaperViewModel.Height);
            uploadNewWallpaperViewModel.SetUpdatedCropDetails(cropRect);
            uploadNewWallpaperViewModel.ShowCropUI = true;
            uploadNewWallpaperViewModel.IsCropButtonEnabled = true;
            uploadNewWallpaperViewModel.ToggleDeleteIcon = false;
            uploadNewWallpaperViewModel.ToggleCropIcon = false;
            ButtonToCancelCrop.Visibility = Visibility.Visible;
        }
        private void ButtonToCrop_Click(object sender, RoutedEventArgs e)
        {
            UploadNewWallpaperViewModel uploadNewWallpaperViewModel = DataContext as UploadNewWallpaperViewModel;
            // IsCropButtonClicked prevents a second crop; after CropImageExecute the adorner is
            // removed and the delete icon returns.
            if (uploadNewWallpaperViewModel.IsCropButtonEnabled && !uploadNewWallpaperViewModel.IsCropButtonClicked)
            {
                uploadNewWallpaperViewModel.CropImageExecute();
                RemoveCropFromCur();
                uploadNewWallpaperViewModel.IsCropButtonClicked = true;
                uploadNewWallpaperViewModel.ToggleDeleteIcon = true;
            }
        }

        private void ButtonToCancelCrop_Click(object sender, RoutedEventArgs e)
        {
            UploadNewWallpaperViewModel uploadNewWallpaperViewModel = DataContext as UploadNewWallpaperViewModel;
            // Cancel works only when the uncropped image already has an accepted ratio, so an
            // image that needs cropping cannot leave crop mode this way.
            if (uploadNewWallpaperViewModel.IsCropCancelButtonEnabled &&
                ImageGalleryUtility.IsValidImageRatio(uploadNewWallpaperViewModel.UserImgWidth, uploadNewWallpaperViewModel.UserImgHeight))
            {
                RemoveCropFromCur();
                uploadNewWallpaperViewModel.ToggleCropIcon = true;
                uploadNewWallpaperViewModel.ShowCropUI = false;
                uploadNewWallpaperViewModel.IsCropButtonClicked = false;
                uploadNewWallpaperViewModel.ToggleDeleteIcon = true;
            }
        }
        #endregion

        private void DeleteImg_Click(object sender, RoutedEventArgs e)
        {
            UploadNewWallpaperViewModel uploadNewWallpaperViewModel = DataContext as UploadNewWallpaperViewModel;
            // The adorner is removed before the image is deleted, so it does not stay over the
            // element.
            RemoveCropFromCur();
            uploadNewWallpaperViewModel.DeleteImage();
        }
        #region CROPADORNER FEATURE End
        /// <summary>
        /// Crop rectangle adorned on image selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserImage_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Runs on size change, on load and after a drop; it waits for a positive ActualWidth
            // or Height and a non-empty FilePath before reading the bitmap.
            if ((UserImage.ActualWidth > 0) || (UserImage.Height > 0))
            {
                UploadNewWallpaperViewModel uploadNewWallpaperViewModel = DataContext as UploadNewWallpaperViewModel;
                if (string.IsNullOrEmpty(uploadNewWallpaperViewModel.FilePath))
                {
                    return;
                }
                // The bitmap's pixel size is stored next to the displayed size so that CropChanged
                // can scale between the two.
                Bitmap selectedBitmap = new(uploadNewWallpaperViewModel.FilePath);
                uploadNewWallpaperViewModel.UserImgWidth = selectedBitmap.Width;
                uploadNewWallpaperViewModel.UserImgHeight = selectedBitmap.Height;
                uploadNewWallpaperViewModel.ViewPointWidth = UserImage.ActualWidth;
                uploadNewWallpaperViewModel.ViewPointHeight = UserImage.ActualHeight;
                // When HideCropIcon returns true, only the sizes are updated and no crop state
                // changes.
                if (!String.IsNullOrEmpty(uploadNewWallpaperViewModel.FilePath) && !uploadNewWallpaperViewModel.HideCropIcon())
                {
                    // An image whose ratio is not accepted goes straight into crop mode with
                    // cancel hidden and disabled.
                    if (!ImageGalleryUtility.IsValidImageRatio(selectedBitmap.Width, selectedBitmap.Height))
                    {
                        CropRectDisplayer_Click(null, null);
                        ButtonToCancelCrop.Visibility = Visibility.Hidden;
                        uploadNewWallpaperViewModel.ToggleCropIcon = false;
                        uploadNewWallpaperViewModel.ToggleDeleteIcon = true;
                        uploadNewWallpaperViewModel.IsCropCancelButtonEnabled = false;
                    }
                    else
                    {
                        // For an accepted ratio, the crop icon is offered again unless a crop was
                        // already applied.
                        if (!uploadNewWallpaperViewModel.IsCropButtonClicked)
                        {
                            uploadNewWallpaperViewModel.ToggleCropIcon = true;
                            uploadNewWallpaperViewModel.IsCropCancelButtonEnabled = true;
                            uploadNewWallpaperViewModel.ToggleDeleteIcon = true;
                        }
                    }
                }
                selectedBitmap.Dispose();
            }
        }

        private void UserImage_Loaded(object sender, RoutedEventArgs e)
        {
            // Measures the image once it has loaded, with null arguments as the drop handler does.
            UserImage_SizeChanged(null, null);
        }
        #endregion
    }
}
