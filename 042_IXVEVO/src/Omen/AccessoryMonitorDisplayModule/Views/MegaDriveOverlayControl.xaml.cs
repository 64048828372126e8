using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    /// <summary>
    /// Interaction logic for MegaDriveOverlayControl.xaml
    /// </summary>
    public partial class MegaDriveOverlayControl : UserControl
    {
        public MegaDriveOverlayControl()
        {
            // InitializeComponent builds this overlay from its XAML; named elements stay null
            // until it returns.
            InitializeComponent();
        }
    }

    /// <summary>
    /// Interaction logic for MegaDriveSettingControl.xaml
    /// </summary>
    public partial class MegaDriveSettingControl : UserControl
    {
        public MegaDriveSettingControl()
        {
            // Must run first so the settings panel's XAML elements exist.
            InitializeComponent();
        }
    }
}
