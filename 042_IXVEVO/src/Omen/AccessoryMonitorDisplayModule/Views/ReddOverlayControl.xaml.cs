using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    public partial class ReddOverlayControl : UserControl
    {
        public ReddOverlayControl()
        {
            InitializeComponent();
        }
    }
}
