/*
 * Code-behind for the inner Zazu view, which AccessoryHeadsetZazuLightingControl creates and
 * hosts; it only loads its XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryHeadsetLightingModule.Views
{
    /// <summary>
    /// ZazuV2UI.xaml 的交互逻辑
    /// </summary>
    public partial class ZazuV2UI : UserControl
    {
        public ZazuV2UI()
        {
            InitializeComponent();
        }
    }
}
