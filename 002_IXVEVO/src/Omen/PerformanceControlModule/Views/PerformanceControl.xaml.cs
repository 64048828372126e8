/*
 * Code-behind for the basic performance-control view, which the module also places in the mini
 * feature region; it only loads XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.PerformanceControlModule.Views
{
    /// <summary>
    /// PerformanceControl.xaml 的交互逻辑
    /// </summary>
    public partial class PerformanceControl : UserControl
    {
        public PerformanceControl()
        {
            InitializeComponent();
        }
    }
}
