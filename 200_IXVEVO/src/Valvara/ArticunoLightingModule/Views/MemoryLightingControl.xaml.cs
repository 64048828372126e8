/*
 * Code-behind for the memory lighting view; it loads the XAML and forwards warning link clicks to
 * the view model.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.ArticunoLightingModule.Views
{
    /// <summary>
    /// Interaction logic for MemoryLightingControl.xaml
    /// </summary>
    public partial class MemoryLightingControl : UserControl
    {
        public MemoryLightingControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The as-cast yields null when DataContext is not a MemoryLightingControlViewModel, and
        /// the call then throws NullReferenceException.
        /// </summary>
        private void WarningLinkClick(object sender, RoutedEventArgs e)
        {
            (DataContext as ViewModels.MemoryLightingControlViewModel).WarningLinkClick();
        }
    }
}
