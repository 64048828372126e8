/*
 * Loads the XAML view and gives each instance its own new GlobalSeeMoreWallpaperViewModel as data
 * context, so the view does not depend on navigation to receive one.
 */
namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views
{
    using System.Windows.Controls;
    using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels;

    /// <summary>
    /// Interaction logic for GlobalSeeMoreWallpaperFolderView.xaml
    /// </summary>
    public partial class GlobalSeeMoreWallpaperFolderView : UserControl
    {
        /// <inheritdoc />
        public GlobalSeeMoreWallpaperFolderView()
        {
            this.InitializeComponent();
            this.DataContext = new GlobalSeeMoreWallpaperViewModel();
        }
    }
}
