using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    /// <summary>
    /// Interaction logic for IsabelleOverlayControl.xaml
    /// </summary>
    public partial class IsabelleOverlayControl : UserControl
    {
        public IsabelleOverlayControl()
        {
            // InitializeComponent builds this overlay from its XAML; named elements stay null
            // until it returns.
            InitializeComponent();
        }
    }

    /// <summary>
    /// Interaction logic for IsabelleSettingControl.xaml
    /// </summary>
    public partial class IsabelleSettingControl : UserControl
    {
        public IsabelleSettingControl()
        {
            // Must run first so the settings panel's XAML elements exist.
            InitializeComponent();
        }
    }
}
