/*
 * Markup-only view; each KimuraLightingControl constructs its own instance and shows it as
 * content.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views
{
    /// <summary>
    /// KimuraLightingControlV2.xaml 的交互逻辑
    /// </summary>
    public partial class KimuraLightingControlV2 : UserControl
    {
        public KimuraLightingControlV2()
        {
            InitializeComponent();
        }
    }
}
