/*
 * User control code-behind whose constructor only loads its XAML layout; no state or handlers live
 * here.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// HDRNotifyPage.xaml 的互動邏輯
    /// </summary>
    public partial class HDRNotifyPage : UserControl
    {
        public HDRNotifyPage()
        {
            InitializeComponent();
        }
    }
}
