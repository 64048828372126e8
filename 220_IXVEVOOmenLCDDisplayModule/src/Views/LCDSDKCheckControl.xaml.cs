/*
 * Code-behind for the second view attached to the common feature region; it only loads its XAML
 * markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.LCDDisplayModule.Views
{
    /// <summary>
    /// LCDSDKCheckControl.xaml 的交互逻辑
    /// </summary>
    public partial class LCDSDKCheckControl : UserControl
    {
        public LCDSDKCheckControl()
        {
            InitializeComponent();
        }
    }
}
