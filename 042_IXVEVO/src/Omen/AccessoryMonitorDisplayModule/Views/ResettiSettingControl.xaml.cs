using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    public partial class ResettiSettingControl : UserControl
    {
        public ResettiSettingControl()
        {
            InitializeComponent();
        }
    }
}
