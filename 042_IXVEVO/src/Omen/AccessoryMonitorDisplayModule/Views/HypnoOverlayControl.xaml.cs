using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    /// <summary>
    /// Interaction logic for HypnoOverlayControl.xaml
    /// </summary>
    public partial class HypnoOverlayControl : UserControl
    {
        public HypnoOverlayControl()
        {
            // InitializeComponent builds this overlay from its XAML; named elements stay null
            // until it returns.
            InitializeComponent();
        }
    }

    /// <summary>
    /// Interaction logic for HypnoSettingControl.xaml
    /// </summary>
    public partial class HypnoSettingControl : UserControl
    {
        public HypnoSettingControl()
        {
            // Must run first so the settings panel's XAML elements exist.
            InitializeComponent();
        }
    }
}
