/*
 * Code-behind for a view attached to LCDDisplayRegion; its constructor only loads the XAML markup.
 */
using System.Windows.Controls;
namespace IXVEVO.Omen.LCDDisplayModule.Views
{
    /// <summary>
    /// LCDSelectModeControl.xaml 的交互逻辑
    /// </summary>
    public partial class LCDSelectModeControl : UserControl
    {
        public LCDSelectModeControl()
        {
            InitializeComponent();
        }
    }
}
