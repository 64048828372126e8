/*
 * Code-behind for ShareControl that loads its XAML and passes size changes on to its view model.
 */
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.AccessoryKeyboardMacrosModuleV3.ViewModels;
using IXVEVO.Omen.Core.Analytics;

namespace IXVEVO.Omen.AccessoryKeyboardMacrosModuleV3.Views
{
    /// <summary>
    /// Interaction logic for ShareControl.xaml
    /// </summary>
    public partial class ShareControl : UserControl
    {
        public ShareControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes sender and arguments unchanged to the DataContext, taken as BaseMainViewModel, so
        /// resize handling lives there.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            (DataContext as BaseMainViewModel).UserControl_SizeChanged(sender, e);
        }
    }
}
