/*
 * Code-behind for a view the module places in LCDDisplayRegion; it only loads its markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.LCDDisplayModule.Views
{
    /// <summary>
    /// LCDSettingsControl.xaml 的交互逻辑
    /// </summary>
    public partial class LCDSettingsControl : UserControl
    {
        public LCDSettingsControl()
        {
            InitializeComponent();
        }
    }
}
