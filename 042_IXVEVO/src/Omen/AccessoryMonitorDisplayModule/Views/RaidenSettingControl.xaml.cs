using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    public partial class RaidenSettingControl : UserControl
    {
        public RaidenSettingControl()
        {
            InitializeComponent();
        }
    }
}
