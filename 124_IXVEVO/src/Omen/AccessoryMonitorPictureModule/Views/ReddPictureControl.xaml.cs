/*
 * WPF user control; layout and visuals live only in its XAML file.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// ReddPictureControl.xaml 的互動邏輯
    /// </summary>
    public partial class ReddPictureControl : UserControl
    {
        public ReddPictureControl()
        {
            // Loads the compiled XAML into the control.
            InitializeComponent();
        }
    }
}
