/*
 * Code-behind for the turbulence performance user control that the module places in the feature
 * region; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.TurbulencePerformanceModule.Views
{
    /// <summary>
    /// Interaction logic for TurbulencePerformanceControl.xaml
    /// </summary>
    public partial class TurbulencePerformanceControl : UserControl
    {
        public TurbulencePerformanceControl()
        {
            InitializeComponent();
        }
    }
}
