/*
 * Builds the Wallpaper tab view, hides its background image and tints the main grid with the same
 * resource brush as the System view.
 */
using IXVEVO.Omen.DraxSettingModule.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IXVEVO.Omen.DraxSettingModule.Views
{
    public partial class WallpaperControl : UserControl
    {
        public WallpaperControl()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent, because the named elements exist only once the XAML
            // is loaded.
            this.BackgroundImage.Visibility = Visibility.Collapsed;
            this.MainGrid.Background = Application.Current.FindResource("BlackColor80Transparent") as SolidColorBrush;
        }
    }
}
