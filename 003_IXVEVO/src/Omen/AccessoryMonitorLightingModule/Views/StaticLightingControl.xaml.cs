/*
 * Code-behind for the static lighting view: once the markup loads, it replaces the grid's margin
 * with one set only on the left side.
 */
using System.Windows.Controls;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views
{
    /// <summary>
    /// StaticLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class StaticLightingControl : UserControl
    {
        public StaticLightingControl()
        {
            InitializeComponent();
            this.StaticLightingGrid.Margin = new Thickness(0x58, 0, 0, 0);
        }
    }
}
