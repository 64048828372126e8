/*
 * Code-behind for the desktop custom fan-curve view; it holds no logic beyond loading its
 * XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.PerformanceControlModule.Views
{
    /// <summary>
    /// Interaction logic for PerformanceControlDesktopCustomFanCurve.xaml
    /// </summary>
    public partial class PerformanceControlDesktopCustomFanCurve : UserControl
    {
        public PerformanceControlDesktopCustomFanCurve()
        {
            InitializeComponent();
        }
    }
}
