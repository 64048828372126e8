using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    /// <summary>
    /// Interaction logic for MewOverlayControl.xaml
    /// </summary>
    public partial class MewOverlayControl : UserControl
    {
        public MewOverlayControl()
        {
            // InitializeComponent builds this overlay from its XAML; named elements stay null
            // until it returns.
            InitializeComponent();
        }
    }

    /// <summary>
    /// Interaction logic for MewSettingControl.xaml
    /// </summary>
    public partial class MewSettingControl : UserControl
    {
        public MewSettingControl()
        {
            // Must run first so the settings panel's XAML elements exist.
            InitializeComponent();
        }
    }
}
