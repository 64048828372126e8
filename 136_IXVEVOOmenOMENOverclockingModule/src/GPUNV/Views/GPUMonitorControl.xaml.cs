/*
 * Code-behind for the GPU monitor view; its constructor only builds the layout defined in XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.OMENOverclockingModule.GPUNV.Views
{
    /// <summary>
    /// GPUMonitorControl.xaml 的互動邏輯
    /// </summary>
    public partial class GPUMonitorControl
    {
        public GPUMonitorControl()
        {
            InitializeComponent();
        }
    }
}
