/*
 * Code-behind for a WPF user control; its constructor just loads the layout defined in XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// ClankPictureControl.xaml 的互動邏輯
    /// </summary>
    public partial class ClankPictureControl : UserControl
    {
        public ClankPictureControl()
        {
            InitializeComponent();
        }
    }
}
