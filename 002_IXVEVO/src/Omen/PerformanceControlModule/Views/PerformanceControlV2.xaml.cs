/*
 * Code-behind for the BIOS performance-control view used without software fan control; it only
 * loads XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.PerformanceControlModule.Views
{
    /// <summary>
    /// Interaction logic for PerformanceControlV2.xaml
    /// </summary>
    public partial class PerformanceControlV2 : UserControl
    {
        public PerformanceControlV2()
        {
            InitializeComponent();
        }
    }
}
