using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    public partial class ResettiOverlayControl : UserControl
    {
        public ResettiOverlayControl()
        {
            InitializeComponent();
        }
    }
}
