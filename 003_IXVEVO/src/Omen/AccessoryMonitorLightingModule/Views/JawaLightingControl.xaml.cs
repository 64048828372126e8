/*
 * Wrapper view that, once its markup has loaded, hosts a freshly created JawaLightingControlV2 in
 * its content slot.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views
{
    /// <summary>
    /// JawaLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class JawaLightingControl : UserControl
    {
        public JawaLightingControl()
        {
            InitializeComponent();
            this.JawaLightingContent.Content = new JawaLightingControlV2();
        }
    }
}
