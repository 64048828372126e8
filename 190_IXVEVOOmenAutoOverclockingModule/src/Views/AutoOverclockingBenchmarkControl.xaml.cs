/*
 * Code-behind for a benchmark user control whose constructor only loads the view's XAML-defined
 * content.
 */
using System.Windows.Controls;


namespace IXVEVO.Omen.AutoOverclockingModule.Views
{
    /// <summary>
    /// AutoOverclockingBenchmarkControl.xaml 的互動邏輯
    /// </summary>
    public partial class AutoOverclockingBenchmarkControl : UserControl
    {

        public AutoOverclockingBenchmarkControl()
        {
            InitializeComponent();
        }
    }


   
}
