/*
 * Code-behind for the benchmark progress view, which the module adds by name to the center region
 * on the overclocking path.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AutoOverclockingModule.Views
{
    /// <summary>
    /// AutoOverclockingBenchmarkProgress.xaml 的互動邏輯
    /// </summary>
    public partial class AutoOverclockingBenchmarkProgress : UserControl
    {

        public AutoOverclockingBenchmarkProgress()
        {
            InitializeComponent();
        }
    }
}
