/*
 * Passes its load handler on to OnLoaded of the SystemCleanerControlViewModel in DataContext,
 * which must be set before the handler runs.
 */
using IXVEVO.Omen.SystemOptimizerModule.ViewModels;
using System.Windows.Controls;

namespace IXVEVO.Omen.SystemOptimizerModule.Views
{
    /// <summary>
    /// SystemCleanerControl.xaml 的互動邏輯
    /// </summary>
    public partial class SystemCleanerControl : UserControl
    {
        public SystemCleanerControl()
        {
            InitializeComponent();
        }

        private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            (this.DataContext as SystemCleanerControlViewModel).OnLoaded();
        }
    }
}
