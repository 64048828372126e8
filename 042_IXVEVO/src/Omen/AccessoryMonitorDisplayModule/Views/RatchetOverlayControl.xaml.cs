using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    public partial class RatchetOverlayControl : UserControl
    {
        public RatchetOverlayControl()
        {
            InitializeComponent();
        }
    }
}
