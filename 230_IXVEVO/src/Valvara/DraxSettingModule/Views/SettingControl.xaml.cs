/*
 * Builds the System tab view, then hides its background image and gives the main grid a brush
 * taken from resources.
 */
using IXVEVO.Omen.DraxSettingModule.Properties;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace IXVEVO.Omen.DraxSettingModule.Views
{
    /// <summary>
    /// Interaction logic for SettingControl.xaml
    /// </summary>
    public partial class SettingControl : UserControl
    {
        public SettingControl()
        {
            this.InitializeComponent();
            this.BackgroundImage.Visibility = Visibility.Collapsed;
            // FindResource throws if the key is missing, while as yields null, leaving no
            // background, if the resource is not a SolidColorBrush.
            this.MainGrid.Background = Application.Current.FindResource("BlackColor80Transparent") as SolidColorBrush;
        }
    }
}
