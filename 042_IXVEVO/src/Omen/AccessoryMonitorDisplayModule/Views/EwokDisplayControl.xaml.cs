using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    /// <summary>
    /// Interaction logic for EwokDisplayControl.xaml
    /// </summary>
    public partial class EwokDisplayControl : UserControl
    {
        public EwokDisplayControl()
        {
            InitializeComponent();
            // EwokContent is created by InitializeComponent, so this must follow it; each new
            // display gets its own EwokV2UI instance.
            EwokContent.Content = new EwokV2UI();
        }
    }

    /// <summary>
    /// Interaction logic for EwokV2UI.xaml
    /// </summary>
    public partial class EwokV2UI : UserControl
    {
        public EwokV2UI()
        {
            InitializeComponent();
        }
    }
}
