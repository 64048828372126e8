/*
 * Code-behind for the desktop fan-curve view chosen with software fan control. Besides loading its
 * XAML, it forwards the BIOS control warning link click to its view model.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.PerformanceControlModule.ViewModels;

namespace IXVEVO.Omen.PerformanceControlModule.Views
{
    /// <summary>
    /// Interaction logic for PerformanceControlDesktopCustomFanCurveNew.xaml
    /// </summary>
    public partial class PerformanceControlDesktopCustomFanCurveNew : UserControl
    {
        public PerformanceControlDesktopCustomFanCurveNew()
        {
            InitializeComponent();
        }

        private void BiosControlWarningLinkClick(object sender, RoutedEventArgs e)
        {
            // Requires DataContext to be this view-model type; otherwise the cast yields null and
            // the call throws.
            var viewModel = this.DataContext as PerformanceControlDesktopCustomFanCurveNewViewModel;
            viewModel.BiosControlWarningLinkClick();
        }
    }
}
