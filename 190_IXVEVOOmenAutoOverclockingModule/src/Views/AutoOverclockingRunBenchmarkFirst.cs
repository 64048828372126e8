/*
 * Loads the XAML layout of the control shown before a benchmark has been run, with no other logic
 * here.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.AutoOverclockingModule.Views
{
    /// <summary>
    /// AutoOverclockingRunBenchmarkFirst.xaml 的交互逻辑
    /// </summary>
    public partial class AutoOverclockingRunBenchmarkFirst : UserControl
    {
        public AutoOverclockingRunBenchmarkFirst()
        {
            InitializeComponent();
        }
    }
}
