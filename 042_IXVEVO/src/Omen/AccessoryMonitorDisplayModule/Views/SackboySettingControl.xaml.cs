using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    public partial class SackboySettingControl : UserControl
    {
        public SackboySettingControl()
        {
            InitializeComponent();
        }
    }
}
