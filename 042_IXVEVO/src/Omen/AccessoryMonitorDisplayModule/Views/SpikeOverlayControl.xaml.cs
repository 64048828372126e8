using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    public partial class SpikeOverlayControl : UserControl
    {
        public SpikeOverlayControl()
        {
            InitializeComponent();
        }
    }
}
