/*
 * WPF user control with all of its content declared in XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// SackboyPictureControl.xaml 的互動邏輯
    /// </summary>
    public partial class SackboyPictureControl : UserControl
    {
        public SackboyPictureControl()
        {
            // Builds the visuals from the compiled markup.
            InitializeComponent();
        }
    }
}
