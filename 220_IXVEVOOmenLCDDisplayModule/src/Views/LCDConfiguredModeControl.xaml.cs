/*
 * Code-behind for a view that the module attaches to LCDDisplayRegion; it only loads its XAML.
 */
using System.Windows.Controls;
namespace IXVEVO.Omen.LCDDisplayModule.Views
{
    /// <summary>
    /// LCDConfiguredModeControl.xaml 的交互逻辑
    /// </summary>
    public partial class LCDConfiguredModeControl : UserControl
    {
        public LCDConfiguredModeControl()
        {
            InitializeComponent();
        }
    }
}
