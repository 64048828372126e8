using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    public partial class SlyOverlayControl : UserControl
    {
        public SlyOverlayControl()
        {
            InitializeComponent();
        }
    }
}
