using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    public partial class SpyroOverlayControl : UserControl
    {
        public SpyroOverlayControl()
        {
            InitializeComponent();
        }
    }
}
