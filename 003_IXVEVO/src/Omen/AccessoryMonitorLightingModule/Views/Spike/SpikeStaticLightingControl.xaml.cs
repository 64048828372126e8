/*
 * Static lighting view in the Spike namespace, registered for navigation by the module; its
 * constructor only loads the markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views.Spike
{
    /// <summary>
    /// SpikeStaticLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class SpikeStaticLightingControl : UserControl
    {
        public SpikeStaticLightingControl()
        {
            InitializeComponent();
        }
    }
}
