/*
 * Code-behind for the alert dialog view; it only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.PerformanceControlModule.Views
{
    /// <summary>
    /// Interaction logic for AlertDialog.xaml
    /// </summary>
    public partial class AlertDialog : UserControl
    {
        public AlertDialog()
        {
            InitializeComponent();
        }
    }
}
