/*
 * Code-behind for the BIOS performance-control view chosen when software fan control is supported
 * but unleashed mode is not.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.PerformanceControlModule.Views
{
    /// <summary>
    /// Interaction logic for PerformanceControlV2CustomFanCurve.xaml
    /// </summary>
    public partial class PerformanceControlV2CustomFanCurve : UserControl
    {
        public PerformanceControlV2CustomFanCurve()
        {
            InitializeComponent();
        }
    }
}
