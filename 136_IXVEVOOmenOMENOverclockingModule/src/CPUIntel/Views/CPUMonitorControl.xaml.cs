/*
 * Code-behind for the CPU monitor view; its constructor only builds the layout defined in XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.OMENOverclockingModule.CPUIntel.Views
{
    /// <summary>
    /// CPUMonitorControl.xaml 的互動邏輯
    /// </summary>
    public partial class CPUMonitorControl
    {
        public CPUMonitorControl()
        {
            InitializeComponent();
        }
    }
}
