using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    public partial class PaRappaOverlayControl : UserControl
    {
        public PaRappaOverlayControl()
        {
            InitializeComponent();
        }
    }
}
