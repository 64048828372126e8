/*
 * Code-behind for the BIOS performance-control view used with both software fan control and
 * unleashed mode; it only loads XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.PerformanceControlModule.Views
{
    /// <summary>
    /// Interaction logic for PerformanceControlV2Unleashed.xaml
    /// </summary>
    public partial class PerformanceControlV2Unleashed : UserControl
    {
        public PerformanceControlV2Unleashed()
        {
            InitializeComponent();
        }
    }
}
