using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    /// <summary>
    /// Interaction logic for JynxOverlayControl.xaml
    /// </summary>
    public partial class JynxOverlayControl : UserControl
    {
        public JynxOverlayControl()
        {
            // InitializeComponent builds this overlay from its XAML; named elements stay null
            // until it returns.
            InitializeComponent();
        }
    }

    /// <summary>
    /// Interaction logic for JynxSettingControl.xaml
    /// </summary>
    public partial class JynxSettingControl : UserControl
    {
        public JynxSettingControl()
        {
            // Must run first so the settings panel's XAML elements exist.
            InitializeComponent();
        }
    }
}
