/*
 * Gets its view model from the "DC" navigation parameter and listens to that view model's scroll
 * reset event until the view unloads. Each width change of wallpaper_Grid picks item styles by
 * SeeMoreFeatureFlag, shows the loaders and reloads the home page items. Mouse wheel input is
 * passed on to ImgScrollViewer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.HomeV2;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.HomeV2
{
    /// <summary>
    /// Interaction logic for ImageGalleryGridView.xaml
    /// </summary>
    public partial class ImageGalleryGridView : UserControl, INavigationAware
    {
        /// <summary>
        /// Used as the image part of each 222 px column, which is 160 plus 50 plus 12.
        /// </summary>
        private const int IMAGE_WIDTH = 160;
        public ImageGalleryGridView()
        {
            InitializeComponent();
            wallpaper_Grid.SizeChanged += Main_grid_SizeChanged;
            this.Unloaded += ImageGalleryGridView_Unloaded;
            
        }

        /// <summary>
        /// A null DataContext is skipped, but a DataContext of another type makes the cast throw.
        /// </summary>
        private void ImageGalleryGridView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Clean Up resources that may cause leaks
            var viewModel = (ImageGalleryGridViewModel)this.DataContext;
            if (viewModel != null)
            {
                viewModel.ResetScrollViewToHomeEvent -= Vm_ResetScrollViewToHomeEvent;
            }
        }

        private void Main_grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // OnNavigatedTo must have set DataContext before the first width change, because
            // viewModel is used without a null check.
            var viewModel = this.DataContext as ImageGalleryGridViewModel;

            if (e.WidthChanged)
            {
                int featureRegionWidth = (int)wallpaper_Grid.ActualWidth - 20;
                // Integer division, so an ActualWidth of 1000 gives 980 / 222 = 4 columns.
                int maxItems = featureRegionWidth / (IMAGE_WIDTH + 50 + 12);
                this.LogInfo($"UpdateGalleryCollection,featureRegionWidth:{featureRegionWidth},maxItems:{maxItems},");


                // With the flag off, all three lists get the plain style and the See More control
                // is collapsed.
                if (!viewModel.SeeMoreFeatureFlag)
                {
                    var galleryItemStyle = this.FindResource("GalleryItemsControlStyle") as Style;
                    this.itemsControlArtworkCollection.Style = galleryItemStyle;
                    this.collectionItemControlWithNoSeeMore.Style = galleryItemStyle;
                    this.collectionItemControl.Visibility = Visibility.Collapsed;
                    this.itemsControlGallery.Style = galleryItemStyle;
                }
                else
                {
                    var galleryItemStyle = this.FindResource("GalleryItemsControlHideBackcoverStyle") as Style;
                    this.itemsControlArtworkCollection.Style = galleryItemStyle;
                    this.collectionItemControl.Style = galleryItemStyle;
                    this.collectionItemControlWithNoSeeMore.Visibility = Visibility.Collapsed;
                    this.itemsControlGallery.Style = galleryItemStyle;
                    // Math.Max keeps the division off zero when no column fits. For example, width
                    // 1000 with 4 columns gives (250 - 160) / 2 = 45 px right margin.
                    ArtWorkWallpaperSeeMoreFoldered.Margin = new Thickness(10, 0, (wallpaper_Grid.ActualWidth / Math.Max(maxItems, 1) - 160) / 2, 10);
                    GlobalWallpaperSeeMoreFoldered.Margin = new Thickness(10, 0, (wallpaper_Grid.ActualWidth / Math.Max(maxItems, 1) - 160) / 2, 10);
                }

                // Both counts are fixed at 30, whatever maxItems is, so maxItems only feeds the
                // log and the margins.
                viewModel.MaxItems = 30;
                viewModel.RowItemsCount = 30;

                viewModel.BrowseArtWorkWallpaperLoaderVisibility = System.Windows.Visibility.Visible;
                viewModel.BrowseFeaturedCollectionLoaderVisibility = System.Windows.Visibility.Visible;
                viewModel.BrowseGlobalWallpaperLoaderVisibility = System.Windows.Visibility.Visible;
                // Runs on every width change, so each resize reloads the items.
                viewModel.LoadHomePageItems();
            }
        }
        /// <summary>
        /// Always returns true, so the region reuses this instance instead of creating a new view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            
        }
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            this.DataContext = navigationContext.Parameters["DC"];
            if (this.DataContext != null)
            {
                ((ImageGalleryGridViewModel)this.DataContext).ResetScrollViewToHomeEvent += Vm_ResetScrollViewToHomeEvent;
            }

        }

        private void Vm_ResetScrollViewToHomeEvent(object sender, EventArgs e)
        {
            // Scrolls back to the top of the gallery.
            ImgScrollViewer.ScrollToHome();
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scroll = this.ImgScrollViewer;
            // Delta is positive when the wheel rolls away from the user, so subtracting it scrolls
            // up. For example, offset 500 with delta 120 gives 380.
            scroll.ScrollToVerticalOffset(scroll.VerticalOffset - e.Delta);
        }
    }
}
