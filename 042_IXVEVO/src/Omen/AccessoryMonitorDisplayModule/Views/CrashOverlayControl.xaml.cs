using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    /// <summary>
    /// Interaction logic for CrashOverlayControl.xaml
    /// </summary>
    public partial class CrashOverlayControl : UserControl
    {
        public CrashOverlayControl()
        {
            // InitializeComponent loads the XAML; named elements stay null until it returns.
            InitializeComponent();
        }
    }

    /// <summary>
    /// Interaction logic for CrashSettingControl.xaml
    /// </summary>
    public partial class CrashSettingControl : UserControl
    {
        public CrashSettingControl()
        {
            // Must run first so the settings panel's XAML elements exist before anything touches
            // them.
            InitializeComponent();
        }
    }
}
