/*
 * Code-behind for the AMD CPU user control; its constructor only loads the XAML-defined component.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.OMENOverclockingModule.CPUAMD.Views
{
    public partial class CPUAMDMainControl : UserControl
    {
        public CPUAMDMainControl()
        {
            InitializeComponent();
        }
    }
}
