/*
 * Code-behind for the power option view. It loads the XAML and forwards the discrete-mode warning
 * link click to the PowerOptionControlViewModel taken from DataContext.
 */
using IXVEVO.Omen.PowerOptionModule.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.PowerOptionModule.Views
{
    /// <summary>
    /// Interaction logic for the PowerOptionControl.xaml
    /// </summary>
    public partial class PowerOptionControl : UserControl
    {
        public PowerOptionControl()
        {
            InitializeComponent();
        }

        private void DiscreteWarningLinkClick(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as PowerOptionControlViewModel;
            vm.AutoDrrDiscreteWarningLinkClick();
        }
    }
}
