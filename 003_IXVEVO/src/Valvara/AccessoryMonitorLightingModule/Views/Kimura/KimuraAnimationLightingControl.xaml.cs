/*
 * Code-behind for KimuraAnimationLightingControl; its constructor only loads the matching XAML,
 * which defines all of the control's content.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views.Kimura
{
    /// <summary>
    /// KimuraAnimationLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class KimuraAnimationLightingControl : UserControl
    {
        public KimuraAnimationLightingControl()
        {
            InitializeComponent();
        }
    }
}
