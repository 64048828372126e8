/*
 * Code-behind for a UserControl whose content comes entirely from its XAML; the constructor only
 * loads that markup.
 */
namespace IXVEVO.Omen.OMENOverclockingModule.Commons.Views
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for BenchmarkRunningMask.xaml
    /// </summary>
    public partial class BenchmarkRunningMask : System.Windows.Controls.UserControl
    {
        public BenchmarkRunningMask()
        {
            this.InitializeComponent();
        }
    }
}
