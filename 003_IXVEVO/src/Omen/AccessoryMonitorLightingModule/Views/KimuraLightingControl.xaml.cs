/*
 * Wrapper view the module adds when its accessory is attached; after loading its markup it hosts a
 * new KimuraLightingControlV2.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views
{
    /// <summary>
    /// KimuraLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class KimuraLightingControl : UserControl
    {
        public KimuraLightingControl()
        {
            InitializeComponent();
            this.KimuraLightingContent.Content = new KimuraLightingControlV2();
        }
    }
}
