/*
 * Code-behind for the SysInfoCapDialog view; it loads its XAML-defined content and adds no logic.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.PerformanceControlModule.Views
{
    /// <summary>
    /// Interaction logic for SysInfoCapDialog.xaml
    /// </summary>
    public partial class SysInfoCapDialog : UserControl
    {
        public SysInfoCapDialog()
        {
            InitializeComponent();
        }
    }
}
