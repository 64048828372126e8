using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    /// <summary>
    /// Interaction logic for GulliverOverlayControl.xaml
    /// </summary>
    public partial class GulliverOverlayControl : UserControl
    {
        public GulliverOverlayControl()
        {
            // InitializeComponent builds this overlay from its XAML; named elements stay null
            // until it returns.
            InitializeComponent();
        }
    }

    /// <summary>
    /// Interaction logic for GulliverSettingControl.xaml
    /// </summary>
    public partial class GulliverSettingControl : UserControl
    {
        public GulliverSettingControl()
        {
            // Must run first so the settings panel's XAML elements exist.
            InitializeComponent();
        }
    }
}
