/*
 * Code-behind for MewAnimationLightingControl; the constructor only calls InitializeComponent to
 * build its XAML-defined content.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views.Mew
{
    /// <summary>
    /// MewAnimationLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class MewAnimationLightingControl : UserControl
    {
        public MewAnimationLightingControl()
        {
            InitializeComponent();
        }
    }
}
