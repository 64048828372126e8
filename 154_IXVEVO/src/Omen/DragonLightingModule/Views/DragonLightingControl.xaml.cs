/*
 * Code-behind for the main lighting view; after loading its XAML it hides two named parts, fixes
 * its size and sets a translucent background.
 */
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.DragonLightingModule.Views
{
    /// <summary>
    /// Interaction logic for DragonLightingControl.xaml
    /// </summary>
    public partial class DragonLightingControl
    {
        public DragonLightingControl()
        {
            InitializeComponent();
            BackgrounControl.Visibility = Visibility.Collapsed;
            HeaderControl.Visibility = Visibility.Collapsed;
        
            // Size is fixed at 1200 by 776 units rather than taken from the layout.
            this.Width = 1200;
            this.Height = 776;
            // FindResource throws if the key is missing; the as cast gives null for a non-solid
            // brush.
            Background = Application.Current.FindResource("BlackColor80Transparent") as SolidColorBrush;
        }
    }
}
