/*
 * Code-behind that only loads the XAML of the view placed in the feature region.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.FanControlModule.Views
{
    /// <summary>
    /// FanControl.xaml 的交互逻辑
    /// </summary>
    public partial class FanControl : UserControl
    {
        public FanControl()
        {
            InitializeComponent();
        }
    }
}
