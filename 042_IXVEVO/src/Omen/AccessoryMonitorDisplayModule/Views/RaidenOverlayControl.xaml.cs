using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    public partial class RaidenOverlayControl : UserControl
    {
        public RaidenOverlayControl()
        {
            InitializeComponent();
        }
    }
}
