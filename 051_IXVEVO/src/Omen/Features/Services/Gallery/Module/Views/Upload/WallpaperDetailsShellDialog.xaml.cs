/*
 * Dialog that hosts wallpaper details: its constructor gives each dialog a new
 * WallpaperDetailsShellViewModel and a new WallpaperDetails view in TabShellContent.
 */
using IXVEVO.Omen.Core.Common.DPI;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views.Upload
{
    /// <summary>
    /// WallpaperDetailsShellDialog.xaml 的交互逻辑
    /// </summary>
    public partial class WallpaperDetailsShellDialog : ScaledDialog
    {
        public WallpaperDetailsShellDialog()
        {
            InitializeComponent();
            this.DataContext = new WallpaperDetailsShellViewModel();
            TabShellContent.Content = new WallpaperDetails();
        }
    }
}
