/*
 * Code-behind for a WPF user control whose constructor only loads the layout declared in its XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// GulliverPictureControl.xaml 的互動邏輯
    /// </summary>
    public partial class GulliverPictureControl : UserControl
    {
        public GulliverPictureControl()
        {
            InitializeComponent();
        }
    }
}
