/*
 * Lets the user pick a crop region over a displayed bitmap by attaching a CroppingAdorner to the
 * image control. When the control gets a non-zero size, a centred rectangle is built and stored in
 * _rect. Each CropChanged event from the adorner updates _rect, recolours the border green or red
 * and sets whether the crop button is enabled. Clicking the button scales _rect from control units
 * to bitmap pixels and passes the result to the view model's CropCommand. _clp and _felCur are set
 * together and cleared together, so an existing adorner is removed before a new one is attached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Documents;

using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload;
using IXVEVO.Omen.Features.Services.Gallery.Module.Utility;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload
{
    public partial class ImageCropView : UserControl
    {
        public ImageCropView()
        {
            InitializeComponent();
        }

        #region cropping

        /// <summary>
        /// Null when the control has no Source or its Source is not a BitmapImage.
        /// </summary>
        private BitmapImage CurrentImage
        {
            get { return this.CurrentImageControl.Source as BitmapImage; }
        }

        private void CurrentImageControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            _imageControlSize = e.NewSize;
            // The crop is built only once the control has a real size and a BitmapImage. Every
            // later resize rebuilds the centred rectangle, which discards any crop the user has
            // already adjusted.
            if (e.NewSize.Width > 0d && e.NewSize.Height > 0d && CurrentImage != null)
                _rect = AddCropToElement(this.CurrentImageControl, CurrentImage.PixelHeight);
        }

        private void CropRectDisplayer_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is ImageCropViewModel vm)
            {
                var bitmap = this.CurrentImage;
                // Each edge is scaled by the ratio of bitmap pixels to ActualWidth or ActualHeight
                // and rounded to a whole pixel. For example, X 240 on a 960-wide control showing a
                // 3840-pixel-wide image becomes 960.
                Rect rectParam = new Rect
                {
                    X = (int)Math.Round(_rect.X * bitmap.PixelWidth / this.CurrentImageControl.ActualWidth),
                    Y = (int)Math.Round(_rect.Y * bitmap.PixelHeight / this.CurrentImageControl.ActualHeight),
                    Width = (int)Math.Round(_rect.Width * bitmap.PixelWidth / this.CurrentImageControl.ActualWidth),
                    Height = (int)Math.Round(_rect.Height * bitmap.PixelHeight / this.CurrentImageControl.ActualHeight)
                };
                vm.CropCommand.Execute(rectParam);
            }
        }

        private Rect AddCropToElement(FrameworkElement fel, int imageHeight)
        {
            if (_felCur != null)
                RemoveCropFromCur();

            // Height is set so that the rectangle spans 1080 image rows at the control's scale,
            // and width follows a ratio of about 16:9. For example, a 2160-pixel-tall image in a
            // 540-unit-tall control gives 1080*540/2160 = 270 units high and 480 wide.
            double height = 1080d * fel.ActualHeight / imageHeight;
            double width = height * 1.77778;

            // Centres the rectangle. With a 960x540 control and a 480x270 rectangle, left is 240
            // and top is 135.
            double left = (fel.ActualWidth - width) / 2;
            double top = (fel.ActualHeight - height) / 2;

            Rect rect = new Rect(left, top, width, height);

            // A layer is found only when the element sits under an AdornerDecorator, such as the
            // one a Window provides.
            AdornerLayer al = AdornerLayer.GetAdornerLayer(fel);
            this._clp = new CroppingAdorner(fel, rect);
            al.Add(this._clp);

            _clp.CropChanged += this.CropChanged;
            _felCur = fel;

            SetClipColorGrey();

            // Called only to colour the first border; the out values are discarded, so the
            // button's enabled state changes only in CropChanged.
            UpdateStatus(rect, out bool c, out bool d);

            return rect;
        }

        private void RemoveCropFromCur()
        {
            if (_felCur != null)
            {
                AdornerLayer al = AdornerLayer.GetAdornerLayer(_felCur);
                // The adorner is detached only when a layer is found; otherwise _clp and _felCur
                // keep their values.
                if (al != null)
                {
                    al.Remove(this._clp);
                    this._clp = null;
                    this._felCur = null;
                }
            }
        }

        private void SetClipColorGrey()
        {
            if (_clp != null)
            {
                Color color = Colors.Black;
                // An alpha of 102 out of 255 makes the mask about 40% opaque black.
                color.A = 102;
                _clp.Fill = new SolidColorBrush(color);
            }
        }

        private void CropChanged(object sender, RoutedEventArgs rea)
        {
            // The adorner sends the new rectangle, in control coordinates, as the event's
            // OriginalSource.
            var rect = (Rect)rea.OriginalSource;
            _rect = rect;

            UpdateStatus(rect, out bool b, out bool c);

            // Disable crop button if cropping is disabled OR the resolution 
            // is invalid OR the rectangle ratio is invalid
            this.ButtonToCrop.IsEnabled = !this._clp.DisableCropBtns && c && b;
            this._clp.DrawBorderToInteriorRect(this._clp.CropMask.RectInterior);
        }

        private void UpdateStatus(Rect rect, out bool isValidImgResolution, out bool isValidRectRatio)
        {
            var image = this.CurrentImage;
            int pixelWidth = image.PixelWidth;
            int pixelHeight = image.PixelHeight;

            // Converts the control-space rectangle to bitmap pixels using the size recorded in
            // SizeChanged; for example, a 480-wide rectangle on a 960-wide control over a
            // 3840-pixel image gives 1920 pixels.
            Rect rec = new Rect
            {
                X = (int)Math.Round(rect.Left * pixelWidth / (_imageControlSize.Width)),
                Y = (int)Math.Round(rect.Top * pixelHeight / _imageControlSize.Height),
                Width = (int)Math.Round(rect.Width * pixelWidth / _imageControlSize.Width),
                Height = (int)Math.Round(rect.Height * pixelHeight / _imageControlSize.Height)
            };

            // Resolution is judged on the pixel size, while the ratio is judged on the on-screen
            // width and height.
            isValidImgResolution = ImageGalleryUtility.IsValidImageDimentions((int)rec.Width, (int)rec.Height);
            isValidRectRatio = ImageGalleryUtility.IsValidImageRatio(rect.Width, rect.Height);

            if (_clp != null)
            {
                bool isValid = isValidImgResolution && isValidRectRatio;
                // A green border means both checks pass; red means either one fails.
                _clp.Brush.Color = isValid ? Colors.Green : Colors.Red;
                this._clp.DrawBorderToInteriorRect(this._clp.CropMask.RectInterior);
            }
        }

        private void UpdateCropBorderColor(bool isValid)
        {
        }

        /// <summary>
        /// The attached adorner and the element that carries it; both are null when no crop is
        /// shown.
        /// </summary>
        private CroppingAdorner _clp;
        private FrameworkElement _felCur;
        /// <summary>
        /// Latest crop rectangle in control coordinates, replaced on each resize and each
        /// CropChanged.
        /// </summary>
        private Rect _rect;
        /// <summary>
        /// Size from the last SizeChanged. UpdateStatus divides by it, so it is used only after a
        /// non-zero size has arrived.
        /// </summary>
        private Size _imageControlSize;
        #endregion
    }
}
