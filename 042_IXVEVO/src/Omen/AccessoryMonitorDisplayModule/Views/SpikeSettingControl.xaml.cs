using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    public partial class SpikeSettingControl : UserControl
    {
        public SpikeSettingControl()
        {
            InitializeComponent();
        }
    }
}
