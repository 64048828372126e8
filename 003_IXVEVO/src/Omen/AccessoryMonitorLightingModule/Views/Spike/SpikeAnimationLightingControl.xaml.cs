/*
 * Animation view in the Spike namespace, registered for navigation by the module; its code-behind
 * only loads its markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views.Spike
{
    /// <summary>
    /// SpikeAnimationLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class SpikeAnimationLightingControl : UserControl
    {
        public SpikeAnimationLightingControl()
        {
            InitializeComponent();
        }
    }
}
