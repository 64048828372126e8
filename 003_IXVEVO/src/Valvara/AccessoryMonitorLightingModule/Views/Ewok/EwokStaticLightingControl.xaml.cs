/*
 * Loads the control's XAML, then sets a shared background brush and four element margins from
 * code, overriding the markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views.Ewok
{
    /// <summary>
    /// EwokStaticLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class EwokStaticLightingControl : UserControl
    {
        public EwokStaticLightingControl()
        {
            InitializeComponent();
            
            backgroundGrid.Background = Application.Current.Resources["BlackColor50Transparent"] as Brush;
            // Thickness order is left, top, right, bottom, so this gives 88 on each side and
            // nothing above or below.
            contenControl.Margin = new Thickness(88,0,88,0);
            customColorText.Margin = new Thickness(448,34,0,0);
            colorInputControl.Margin = new Thickness(772,44,0,0);
        }
    }
}
