/*
 * Code-behind for the curve optimizer view: it loads its markup, then gives the CoScroll scroll
 * viewer to the view model if the DataContext already holds that view model.
 */
using IXVEVO.Omen.AMDCurveOptimizerModule.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace IXVEVO.Omen.AMDCurveOptimizerModule.Views
{
    /// <summary>
    /// Interaction logic for AMDCurveOptimizerControl.xaml
    /// </summary>
    public partial class AMDCurveOptimizerControl : UserControl
    {
        public AMDCurveOptimizerControl()
        {
            InitializeComponent();
            if (this.DataContext is AMDCurveOptimizerControlViewModel vm)
                vm.SetScrollViewer(this.CoScroll);

        }
    }
}
