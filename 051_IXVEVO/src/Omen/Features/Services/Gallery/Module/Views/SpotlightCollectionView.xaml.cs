/*
 * Shows a spotlight collection whose view model and initial sort flag arrive through Prism
 * navigation. Two items controls share the content. Whenever the wrap panel is resized, the view
 * model's see-more flag picks which control is styled and which is collapsed, and that handler
 * also gives the model a maximum height for featured collections. A reset-scroll event from the
 * model, subscribed in OnNavigatedTo and removed on Unloaded, scrolls both controls' inner scroll
 * viewers to the top, while Loaded hooks scroll changes on the first control.
 */
namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels;
    using Prism.Regions;

    /// <inheritdoc cref="UserControl" />
    /// <summary>
    /// Interaction logic for SpotlightCollectionView.xaml
    /// </summary>
    public partial class SpotlightCollectionView : INavigationAware
    {
        /// <inheritdoc />
        public SpotlightCollectionView()
        {
            this.InitializeComponent();
            this.Unloaded += this.SpotlightCollectionView_Unloaded;
            this.Loaded += this.SpotlightCollectionView_Loaded;
        }

        private void SpotlightCollectionView_Loaded(object sender, RoutedEventArgs e)
        {
            // The items control's template is expected to have a Border as its first visual child
            // wrapping a ScrollViewer, so this runs on Loaded, after the template is applied.
            Border tempBorder = VisualTreeHelper.GetChild(this.collectionItemControl, 0) as Border;
            if (tempBorder != null)
            {
                (tempBorder.Child as ScrollViewer).ScrollChanged += this.ScrollViewer_ScrollChanged;
            }
        }

        private void SpotlightCollectionView_Unloaded(object sender, RoutedEventArgs e)
        {
            SpotlightCollectionViewModel model = this.DataContext as SpotlightCollectionViewModel;
            if (model != null)
            {
                model.ResetScrollViewToHomeEvent -= this.SpotlightCollectionView_ResetScrollViewToHomeEvent;
            }
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer sv = sender as ScrollViewer;
            if (sv == null)
            {
                return;
            }

            // When the view is scrolled to the very bottom, the offset is pulled back by 1.1. With
            // ScrollableHeight 300 it lands on 298.9, which the next ScrollChanged leaves alone.
            if (sv.VerticalOffset == sv.ScrollableHeight)
            {
                sv.ScrollToVerticalOffset(sv.ScrollableHeight - 1.1);
            }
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
            this.DataContext = navigationContext.Parameters["DATA_CONTEXT"];

            // DATA_CONTEXT must hold a SpotlightCollectionViewModel or null, and IS_DEFAULT_SORT
            // must hold a bool or null, or the casts below throw.
            if (this.DataContext != null)
            {
                ((SpotlightCollectionViewModel)this.DataContext).ResetScrollViewToHomeEvent += this.SpotlightCollectionView_ResetScrollViewToHomeEvent;
                 ((SpotlightCollectionViewModel)this.DataContext)._isDefaultSort = (bool?)navigationContext.Parameters["IS_DEFAULT_SORT"];
            }
        }

        private void SpotlightCollectionView_ResetScrollViewToHomeEvent(object sender, System.EventArgs e)
        {
            Border tempBorder = VisualTreeHelper.GetChild(this.collectionItemControl, 0) as Border;
            if (tempBorder != null)
            {
                (tempBorder.Child as ScrollViewer)?.ScrollToHome();
            }

            // Both scroll viewers are reset because either control may be the one that is visible.
            tempBorder = VisualTreeHelper.GetChild(this.collectionItemControlWithNoSeeMore, 0) as Border;
            if (tempBorder != null)
            {
                (tempBorder.Child as ScrollViewer)?.ScrollToHome();
            }
        }

        private void VirtualizingWrapPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SpotlightCollectionViewModel model = this.DataContext as SpotlightCollectionViewModel;
            // The space left for featured collections is the grid height minus the name-and-count
            // panel minus 52. For example, a 900-high grid with a 60-high panel gives 788. The
            // model is used without a null check, so the DataContext must already be a
            // SpotlightCollectionViewModel when the panel resizes.
            model.MaxFeaturedCollectionHeight = this.main_grid.ActualHeight - this.NameAndCountStackPanel.ActualHeight - 52;

            // refresh style to make the most featured collection could operate on gallery
            if (model.SeeMoreFeatureFlag == false)
            {
                var resourceStyle = this.FindResource("GalleryItemsControlStyle") as Style;
                this.collectionItemControlWithNoSeeMore.Style = resourceStyle;
                this.collectionItemControl.Visibility = Visibility.Collapsed;
                this.SeeAllFeaturedCollection.Visibility = Visibility.Visible;
            }
            else
            {
                var resourceStyle = this.FindResource("GalleryItemsControlHideBackcoverStyle") as Style;
                this.collectionItemControl.Style = resourceStyle;
                this.collectionItemControlWithNoSeeMore.Visibility = Visibility.Collapsed;
                this.SeeAllFeaturedCollection.Visibility = Visibility.Collapsed;
            }
        }
    }
}
