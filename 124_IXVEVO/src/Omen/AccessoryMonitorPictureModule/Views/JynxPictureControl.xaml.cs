/*
 * Code-behind for a WPF user control whose constructor does nothing beyond loading its XAML
 * layout.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// JynxPictureControl.xaml 的互動邏輯
    /// </summary>
    public partial class JynxPictureControl : UserControl
    {
        public JynxPictureControl()
        {
            InitializeComponent();
        }
    }
}
