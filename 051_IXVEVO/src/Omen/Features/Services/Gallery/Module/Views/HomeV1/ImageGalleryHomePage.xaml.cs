using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.HomeV1
{
    /// <summary>
    /// Interaction logic for ImageGalleryHomePage.xaml
    /// </summary>
    public partial class ImageGalleryHomePage : UserControl, INavigationAware
    {
        private const int IMAGE_WIDTH = 160;
        public ImageGalleryHomePage()
        {
            InitializeComponent();
            // As in the grid view, only width changes of wallpaper_Grid trigger the restyle and
            // the reload.
            wallpaper_Grid.SizeChanged += Main_grid_SizeChanged;
            this.Unloaded += ImageGalleryHomePage_Unloaded;
        }

        /// <summary>
        /// Clean Up resources that may cause leaks
        /// </summary>
        private void ImageGalleryHomePage_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is ImageGalleryHomePageModel viewModel)
            {
                viewModel.ResetScrollViewToHomeEvent -= Vm_ResetScrollViewToHomeEvent;
            }
        }

        private void Main_grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var viewModel = this.DataContext as ImageGalleryHomePageModel;

            if (e.WidthChanged)
            {
                var featureRegionWidth = (int)wallpaper_Grid.ActualWidth - 20;
                // Each tile takes 160 + 50 + 12 = 222 pixels. Example: a 1000-pixel grid gives 980
                // / 222 = 4 tiles per row.
                var maxItems = featureRegionWidth / (IMAGE_WIDTH + 50 + 12);
                
                //The See More behaviour is enabled via feature flag.
                if (!viewModel.SeeMoreFeatureFlag_v1)
                {
                    var style = this.FindResource("GalleryItemsControlStyle") as Style;
                    this.itemsControlGallery.Style = style;
                    // The plain layout shows the collection control without See More and collapses
                    // the See More one.
                    this.collectionItemControlWithNoSeeMore.Visibility = Visibility.Visible;
                    this.collectionItemControl.Visibility = Visibility.Collapsed;
                }
                else
                {
                    //this style is new and has support the 2 items to have  the new view. Only need to be used when the FF is enabled.
                    var style = this.FindResource("GalleryItemsControlHideBackcoverStyle") as Style;
                    this.itemsControlGallery.Style = style;
                    // Right margin is half the free space per slot, for example (1000 / 4 - 160) /
                    // 2 = 45. The bottom margin is 43.
                    this.GlobalWallpaperSeeMoreFoldered.Margin = new Thickness(10, 0, (wallpaper_Grid.ActualWidth / Math.Max(maxItems, 1) - 160) / 2, 50-7);
                    // Hidden keeps the control's layout space, unlike Collapsed in the other
                    // branch.
                    this.collectionItemControlWithNoSeeMore.Visibility = Visibility.Hidden;
                    this.collectionItemControl.Visibility = Visibility.Visible;
                }
                // Two rows of items are requested, so a width giving 4 per row loads 8.
                viewModel.MaxItems_v1 = maxItems;
                viewModel.RowItemsCount_v1 = maxItems*2;

                // Loaders become visible before the load starts, so both sections show progress
                // until their items arrive.
                viewModel.BrowseFeaturedCollectionLoaderVisibility_v1 = System.Windows.Visibility.Visible;
                viewModel.BrowseGlobalWallpaperLoaderVisibility_v1 = System.Windows.Visibility.Visible;
                viewModel.LoadHomePageItems();
            }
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
            // The "DC" navigation parameter supplies the view model. The unload handler removes
            // the subscription added here.
            this.DataContext = navigationContext.Parameters["DC"];
            if (this.DataContext != null)
            {
                (this.DataContext as ImageGalleryHomePageModel).ResetScrollViewToHomeEvent += Vm_ResetScrollViewToHomeEvent;
            }
        }

        private void Vm_ResetScrollViewToHomeEvent(object sender, EventArgs e)
        {
            ImgScrollViewer.ScrollToHome();
        }


        /// <summary>
        /// To handle mouse wheel event when it is over the virtualized container, otherwise ScrollViewer cannot receive the scroll command
        /// - Since the virtualized container's height is fixed to hide the vertical scrollbar, sometimes the mouse position is over the container
        /// we need to catch the scroll event and pass it to the parent ScrollViewer
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scroll = this.ImgScrollViewer;
            scroll.ScrollToVerticalOffset(scroll.VerticalOffset - e.Delta);
        }
    }
}
