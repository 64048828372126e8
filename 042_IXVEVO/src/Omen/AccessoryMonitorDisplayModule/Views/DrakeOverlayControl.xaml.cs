using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    /// <summary>
    /// Interaction logic for DrakeOverlayControl.xaml
    /// </summary>
    public partial class DrakeOverlayControl : UserControl
    {
        public DrakeOverlayControl()
        {
            // InitializeComponent builds this overlay from its XAML; named elements stay null
            // until it returns.
            InitializeComponent();
        }
    }

    /// <summary>
    /// Interaction logic for DrakeSettingControl.xaml
    /// </summary>
    public partial class DrakeSettingControl : UserControl
    {
        public DrakeSettingControl()
        {
            // Must run first so the settings panel's XAML elements exist.
            InitializeComponent();
        }
    }
}
