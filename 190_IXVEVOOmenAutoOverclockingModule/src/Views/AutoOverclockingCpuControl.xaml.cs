/*
 * Code-behind for the CPU content view registered in the main content region; the constructor
 * fixes it at 1200 by 776 units.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AutoOverclockingModule.Views
{
    /// <summary>
    /// AutoOverclockingCpuControl.xaml 的互動邏輯
    /// </summary>
    public partial class AutoOverclockingCpuControl : UserControl
    {

        public AutoOverclockingCpuControl()
        {
            InitializeComponent();
            this.Width = 1200;
            this.Height = 776;
        }

    }
}
