/*
 * Code-behind for a WPF user control whose constructor does nothing beyond loading its XAML
 * layout.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// DrakePictureControl.xaml 的互動邏輯
    /// </summary>
    public partial class DrakePictureControl : UserControl
    {
        public DrakePictureControl()
        {
            InitializeComponent();
        }
    }
}
