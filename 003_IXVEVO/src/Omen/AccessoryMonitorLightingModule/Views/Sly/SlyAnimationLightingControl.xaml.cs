/*
 * Markup-only animation view that the module registers for navigation; its constructor just loads
 * the markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views.Sly
{
    /// <summary>
    /// SlyAnimationLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class SlyAnimationLightingControl : UserControl
    {
        public SlyAnimationLightingControl()
        {
            InitializeComponent();
        }
    }
}
