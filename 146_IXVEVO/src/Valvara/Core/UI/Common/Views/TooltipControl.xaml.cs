/*
 * Hosts a tooltip view and forwards its link button click to the TooltipControlViewModel set as
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    public partial class TooltipControl : UserControl
    {
        public TooltipControl()
        {
            InitializeComponent();
        }

        private void LinkButtonClick(object sender, RoutedEventArgs e)
        {
            (DataContext as ViewModels.TooltipControlViewModel).LinkButtonClick();
        }

    }
}
