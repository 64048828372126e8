/*
 * View the module adds to the feature region when the Spike display accessory is attached;
 * constructing it only loads markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views.Spike
{
    /// <summary>
    /// SpikeLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class SpikeLightingControl : UserControl
    {
        public SpikeLightingControl()
        {
            InitializeComponent();
        }
    }
}
