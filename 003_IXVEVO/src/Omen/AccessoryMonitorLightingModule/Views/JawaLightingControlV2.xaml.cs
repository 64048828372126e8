/*
 * Markup-only view loaded by its constructor; JawaLightingControl creates one instance per wrapper
 * and shows it.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views
{
    /// <summary>
    /// JawaLightingControlV2.xaml 的交互逻辑
    /// </summary>
    public partial class JawaLightingControlV2 : UserControl
    {
        public JawaLightingControlV2()
        {
            InitializeComponent();
        }
    }
}
