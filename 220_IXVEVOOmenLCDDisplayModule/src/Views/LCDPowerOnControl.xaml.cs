/*
 * Code-behind for a view attached to LCDDisplayRegion; the constructor does nothing but load its
 * XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.LCDDisplayModule.Views
{
    /// <summary>
    /// LCDPowerOnControl.xaml 的交互逻辑
    /// </summary>
    public partial class LCDPowerOnControl : UserControl
    {
         public LCDPowerOnControl()
        {
            InitializeComponent();
        }
    }
}
