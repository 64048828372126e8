/*
 * Code-behind for the desktop view used when neither the Pavilion gaming check nor the software
 * fan-control check applies.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.PerformanceControlModule.Views
{
    /// <summary>
    /// Interaction logic for PerformanceControlDesktop.xaml
    /// </summary>
    public partial class PerformanceControlDesktop : UserControl
    {
        public PerformanceControlDesktop()
        {
            InitializeComponent();
        }

    }
}
