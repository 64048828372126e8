/*
 * Code-behind for the gallery home view. It caps the download progress pane at half the grid's
 * height, and a mouse-down closes the search bar's recent-search popup and clears keyboard focus.
 * When Prism navigates away from the view, it resets the shared wallpaper-details flag in
 * ImageGalleryStore.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Prism.Regions;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using Microsoft.Toolkit.Uwp.Notifications;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.HomeV2
{
    /// <summary>
    /// ImageGalleryControlV2.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ImageGalleryControlV2 : UserControl, INavigationAware
    {
        public ImageGalleryControlV2()
        {
            InitializeComponent();
        }
        
        private void Gallery_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var grid = (Grid)sender;
            // Recomputed on every resize of the grid: for example, a grid 800 high limits the pane
            // to 400.
            downloadProgressPane.MaxHeight = grid.ActualHeight / 2;
        }
        
        private void Gallery_ClearFocus_MouseDown(object sender, MouseButtonEventArgs e)
        {
            GallerySearchBar.RecentSearchPanel.IsOpen = false;
            Keyboard.ClearFocus();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets Prism reuse this one instance for every navigation to the region
            // instead of creating a new view.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            //set wallpaper details flag to false when leave gallery module
            ImageGalleryStore.GalleryShowWallpaperDetails = false;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }
    }
}
