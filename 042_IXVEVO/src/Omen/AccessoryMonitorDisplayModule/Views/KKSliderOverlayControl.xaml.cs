using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    /// <summary>
    /// Interaction logic for KKSliderOverlayControl.xaml
    /// </summary>
    public partial class KKSliderOverlayControl : UserControl
    {
        public KKSliderOverlayControl()
        {
            // InitializeComponent builds this overlay from its XAML; named elements stay null
            // until it returns.
            InitializeComponent();
        }
    }

    /// <summary>
    /// Interaction logic for KKSliderSettingControl.xaml
    /// </summary>
    public partial class KKSliderSettingControl : UserControl
    {
        public KKSliderSettingControl()
        {
            // Must run first so the settings panel's XAML elements exist.
            InitializeComponent();
        }
    }
}
