using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    public partial class SackboyOverlayControl : UserControl
    {
        public SackboyOverlayControl()
        {
            InitializeComponent();
        }
    }
}
