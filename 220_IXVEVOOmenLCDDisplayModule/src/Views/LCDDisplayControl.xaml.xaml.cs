/*
 * Code-behind for one of the two views the module attaches to the common feature region; it only
 * loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IXVEVO.Omen.LCDDisplayModule.Views
{
    /// <summary>
    /// LCDDisplayControl.xaml 的交互逻辑
    /// </summary>
    public partial class LCDDisplayControl : UserControl
    {
        public LCDDisplayControl()
        {
            InitializeComponent();
        }
    }
}
