/*
 * Code-behind for the firmware-update control. It only loads its XAML, and the view model comes
 * from the locator registration.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace IXVEVO.Omen.FirmwareUpdateModule.Views
{
    /// <summary>
    /// Interaction logic for FirmwareUpdateControl.xaml
    /// </summary>
    public partial class FirmwareUpdateControl : UserControl
    {
        public FirmwareUpdateControl()
        {
            InitializeComponent();
        }
    }
}
