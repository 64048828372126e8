/*
 * Code-behind for a view attached to LCDDisplayRegion; without InitializeComponent its XAML would
 * never load.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.LCDDisplayModule.Views
{
    /// <summary>
    /// LCDSetupControl.xaml 的交互逻辑
    /// </summary>
    public partial class LCDSetupControl : UserControl
    {
         public LCDSetupControl()
        {
            InitializeComponent();
        }
    }
}
