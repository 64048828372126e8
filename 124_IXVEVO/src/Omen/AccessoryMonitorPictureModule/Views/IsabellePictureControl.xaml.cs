/*
 * Code-behind for a WPF user control; its constructor just loads the layout defined in XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// IsabellePictureControl.xaml 的互動邏輯
    /// </summary>
    public partial class IsabellePictureControl : UserControl
    {
        public IsabellePictureControl()
        {
            InitializeComponent();
        }
    }
}
