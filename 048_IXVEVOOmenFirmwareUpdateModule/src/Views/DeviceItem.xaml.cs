/*
 * Code-behind for a device entry view. It only loads its XAML, and Prism's locator registration
 * supplies the view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace IXVEVO.Omen.FirmwareUpdateModule.Views
{
    /// <summary>
    /// Interaction logic for DeviceItem.xaml
    /// </summary>
    public partial class DeviceItem : UserControl
    {
        public DeviceItem()
        {
            InitializeComponent();
        }
    }
}
