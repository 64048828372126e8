/*
 * Code-behind for the last of the seven views attached to LCDDisplayRegion; its markup supplies
 * everything it shows.
 */
using IXVEVO.Omen.Core.UI.Common.Views;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.LCDDisplayModule.Views
{
    /// <summary>
    /// LCDPowerOnCustomControl.xaml 的交互逻辑
    /// </summary>
    public partial class LCDPowerOnCustomControl : UserControl
    {
        public LCDPowerOnCustomControl()
        {
            InitializeComponent();
        }
    }
}
