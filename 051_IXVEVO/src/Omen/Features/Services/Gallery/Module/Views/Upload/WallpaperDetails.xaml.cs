/*
 * Code-behind for the wallpaper details view that only loads its markup;
 * WallpaperDetailsShellDialog hosts it.
 */
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload;
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload
{
    /// <summary>
    /// WallpaperDetails.xaml 的交互逻辑
    /// </summary>
    public partial class WallpaperDetails : UserControl
    {
        public WallpaperDetails()
        {
            InitializeComponent();
        }
    }
}
