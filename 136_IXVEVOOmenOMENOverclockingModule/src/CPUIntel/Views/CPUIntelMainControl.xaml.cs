/*
 * Code-behind for the CPU main view; its constructor only builds the layout defined in XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.OMENOverclockingModule.CPUIntel.Views
{
    /// <summary>
    /// CPUIntelMainControl.xaml 的互動邏輯
    /// </summary>
    public partial class CPUIntelMainControl
    {
        public CPUIntelMainControl()
        {
            InitializeComponent();
        }
    }
}
