/*
 * Loads the control's XAML, then replaces its background and two margins in code, overriding the
 * values set in the markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views.Ewok
{
    /// <summary>
    /// EwokAnimationLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class EwokAnimationLightingControl : UserControl
    {
        public EwokAnimationLightingControl()
        {
            InitializeComponent();
            
            // This must follow InitializeComponent, which creates the named elements; a missing or
            // non-Brush resource makes the as cast yield null.
            this.backgroundGrid.Background = Application.Current.Resources["BlackColor50Transparent"] as Brush;
            this.effectComboBox.Margin = new Thickness(136,32,0,0);
            this.speedSliderStack.Margin = new Thickness(0,32,136,0);
        }
    }
}
