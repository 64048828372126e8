/*
 * Hosts a wallpaper collection grid whose view model arrives through Prism navigation parameters
 * instead of being created here. On navigation the view adopts that view model, subscribes to its
 * reset-scroll event, passes on the sort flag and hides the count when coming from search. After
 * load it hooks the items control's inner ScrollViewer so a scroll resting exactly at the bottom
 * is nudged up. On panel resize it pushes a maximum wallpaper height to the view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Prism.Regions;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.HomeV2;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views
{
    /// <summary>
    /// Interaction logic for CommonWallpapersView.xaml
    /// </summary>
    public partial class CommonWallpapersView : UserControl, INavigationAware
    {
        public CommonWallpapersView()
        {
            InitializeComponent();
            Unloaded += CommonWallpapersView_Unloaded;
            Loaded += CommonWallpapersView_Loaded;
        }

        private void CommonWallpapersView_Loaded(object sender, RoutedEventArgs e)
        {
            // This expects the items control's first visual child to be a Border wrapping a
            // ScrollViewer. With any other template shape, no scroll handler is attached.
            if (VisualTreeHelper.GetChild(itemsControlWallpaperCollection, 0) is Border border)
            {
                if (border.Child is ScrollViewer scroller)
                {
                    scroller.ScrollChanged += ScrollViewer_ScrollChanged;
                }
            }
        }

        private void CommonWallpapersView_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is CommonWallpapersViewModel viewModel)
            {
                viewModel.ResetScrollViewToHomeEvent -= OnResetScrollViewToHome;
            }
        }

        /// <summary>
        /// Returning true makes Prism reuse this existing instance for every navigation to the view
        /// instead of creating a new one.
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
            // The caller must pass the view model under "DATA_CONTEXT". A non-null value that is
            // not a CommonWallpapersViewModel fails at the cast below.
            DataContext = navigationContext.Parameters["DATA_CONTEXT"];

            if (DataContext != null)
            {
                CommonWallpapersViewModel commonWallpapersVM = (CommonWallpapersViewModel)DataContext;
                commonWallpapersVM.ResetScrollViewToHomeEvent += OnResetScrollViewToHome;
                // IS_DEFAULT_SORT is read as a nullable bool and stored directly on the view
                // model.
                commonWallpapersVM._isDefaultSort = (bool?)navigationContext.Parameters["IS_DEFAULT_SORT"];
                CollectionWallpaperCount.Visibility = commonWallpapersVM.FromGallerySearch ?
                    Visibility.Collapsed : Visibility.Visible;

            }
        }
        //Event handler for resetting scrollview when switching between views
        public void OnResetScrollViewToHome(object s, EventArgs e)
        {
            if (VisualTreeHelper.GetChild(itemsControlWallpaperCollection, 0) is Border border)
            {
                if (border.Child is ScrollViewer scroller)
                    scroller?.ScrollToHome();
            }
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (!(sender is ScrollViewer scroller))
                return;

            // Example: with ScrollableHeight 800 and VerticalOffset 800, the offset is moved to
            // 798.9. The resulting ScrollChanged no longer matches, so the nudge does not repeat.
            if (scroller.VerticalOffset == scroller.ScrollableHeight)
            {
                //resolve problem when scroll exactly at bottom.
                scroller.ScrollToVerticalOffset(scroller.ScrollableHeight - 1.1);
            }
        }

        /// <summary>
        /// Example: a grid height of 700 and a title panel height of 48 give 700 - 48 - 52 = 600 as
        /// the maximum wallpaper height.
        /// </summary>
        private void VirtualizingWrapPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            (DataContext as CommonWallpapersViewModel).MaxWallpaperHeight = main_grid.ActualHeight - WallpaperTitleAndCountStackPanel.ActualHeight - 52;
        }
    }
}
