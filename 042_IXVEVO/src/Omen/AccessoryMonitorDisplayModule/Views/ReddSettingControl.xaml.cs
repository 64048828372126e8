using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    public partial class ReddSettingControl : UserControl
    {
        public ReddSettingControl()
        {
            InitializeComponent();
        }
    }
}
