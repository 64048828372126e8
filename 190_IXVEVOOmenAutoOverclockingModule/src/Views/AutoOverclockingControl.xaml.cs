/*
 * Code-behind for the main feature view, registered into the feature region when Intel
 * overclocking is available.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AutoOverclockingModule.Views
{
    /// <summary>
    /// AutoOverclockingControl.xaml 的互動邏輯
    /// </summary>
    public partial class AutoOverclockingControl : UserControl
    {

        public AutoOverclockingControl()
        {
            this.InitializeComponent();
        }

    }
}
