/*
 * Shows a wallpaper preview sized to a 16:9 box and a hover popup on the set-as button.
 * OnNavigatedTo marks the shared gallery store as showing details and uses the DATA_CONTEXT
 * parameter as the view model. On each size change, the preview host chosen by the model's feature
 * flag is resized to fit the holder. The popup opens on mouse enter and closes two seconds after
 * mouse leave.
 */
namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views
{
    using System;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using IXVEVO.Omen.Core.UI.Common;
    using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
    using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels;
    using Prism.Regions;

    /// <inheritdoc cref="System.Windows.Controls.UserControl" />
    /// <summary>
    /// Interaction logic for PreviewView.xaml
    /// </summary>
    public partial class PreviewView : INavigationAware
    {
        /// <summary>
        /// Height over width of a 16:9 image, which is 0.5625.
        /// </summary>
        private const double Const_aspect_ratio = 9d / 16d;

        /// <inheritdoc />
        public PreviewView()
        {
            this.InitializeComponent();
        }

        /// <inheritdoc />
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <inheritdoc />
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <inheritdoc />
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            ImageGalleryStore.GalleryShowWallpaperDetails = true;
            this.DataContext = navigationContext.Parameters["DATA_CONTEXT"];
        }

        private void Image_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            PreviewViewModel model = this.DataContext as PreviewViewModel;

            // A zero width means the holder has not been laid out yet, so nothing is sized.
            if (this.ImagePreviewDimensionsHolder.ActualWidth == 0)
            {
                return;
            }

            // Width is the height times 16/9, capped at the holder's width. For an 800 by 600
            // holder, 600 / 0.5625 = 1066.7 exceeds 800, so the host becomes 800 wide and 450
            // high.
            var specificWidth = this.ImagePreviewDimensionsHolder.ActualHeight / Const_aspect_ratio;
            if (specificWidth > this.ImagePreviewDimensionsHolder.ActualWidth)
            {
                specificWidth = this.ImagePreviewDimensionsHolder.ActualWidth;
            }

            if (model == null)
            {
                return;
            }

            if (model.GalleryDetailImproveFeatureFlag)
            {
                this.ImagePreviewHost_WithDetailImprove.Width = specificWidth;
                this.ImagePreviewHost_WithDetailImprove.Height = specificWidth * Const_aspect_ratio;
            }
            else
            {
                this.ImagePreviewHost_WithoutDetailImprove.Width = specificWidth;
                this.ImagePreviewHost_WithoutDetailImprove.Height = specificWidth * Const_aspect_ratio;
            }
        }

        private void Button_Setas_MouseEnter(object sender, MouseEventArgs e)
        {
            var popup = CommonUIHelpers.FindVisualChild<Popup>(this.Button_Setas);
            if (popup != null)
            {
                popup.IsOpen = true;
            }
        }

        private void Button_Setas_MouseLeave(object sender, MouseEventArgs e)
        {
            // The continuation runs on a thread-pool thread, so it goes through the dispatcher to
            // touch the popup. It closes the popup only if the pointer has not come back over the
            // button during the two seconds.
            System.Threading.Tasks.Task.Delay(2000).ContinueWith(t => Application.Current.Dispatcher.BeginInvoke(
                    (Action)(() =>
                    {
                        var popup = CommonUIHelpers.FindVisualChild<Popup>(this.Button_Setas);
                        if (popup != null)
                        {
                            if (!this.Button_Setas.IsMouseOver)
                            {
                                popup.IsOpen = false;
                            }
                        }
                    })));
        }
    }
}
