/*
 * Code-behind for the animation lighting view: after loading its markup, it replaces the grid's
 * margin in code with one set only on the left side.
 */
using System.Windows.Controls;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views
{
    /// <summary>
    /// AnimationLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class AnimationLightingControl : UserControl
    {
        public AnimationLightingControl()
        {
            InitializeComponent();
            this.AnimationLightingGrid.Margin = new Thickness(0x58, 0, 0, 0);
        }
    }
}
