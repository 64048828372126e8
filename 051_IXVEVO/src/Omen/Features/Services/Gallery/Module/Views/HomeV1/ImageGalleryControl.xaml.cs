/*
 * Caps the download progress pane at half the height of the resizing grid, and on a mouse down
 * closes the recent-search popup and clears keyboard focus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.HomeV1
{
    /// <summary>
    /// Interaction logic for ImageGalleryControl.xaml 
    /// </summary>
    public partial class ImageGalleryControl : UserControl
    {
        public ImageGalleryControl()
        {
            InitializeComponent();
        }

        private void Gallery_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The sender must be a Grid, or the cast throws.
            var grid = (Grid)sender;
            // For example, a grid 800 high gives a MaxHeight of 400.
            this.downloadProgressPane.MaxHeight = grid.ActualHeight / 2;
        }

        private void Gallery_ClearFocus_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //Close the recent search list
            this.GallerySearchBar.RecentSearchPanel.IsOpen = false;
            Keyboard.ClearFocus();
        }
    }
}
