/*
 * Hosts the artwork see-more wallpaper folder view, which creates its own
 * ArtWorkSeeMoreWallpaperViewModel as DataContext right after loading its XAML.
 */
using System.Windows.Controls;

using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views
{
    /// <summary>
    /// Interaction logic for ArtworkSeeMoreWallpaperFolderView.xaml
    /// </summary>
    public partial class ArtworkSeeMoreWallpaperFolderView : UserControl
    {
        public ArtworkSeeMoreWallpaperFolderView()
        {
            this.InitializeComponent();
            this.DataContext = new ArtWorkSeeMoreWallpaperViewModel();
        }
    }
}
