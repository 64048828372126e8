using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    public partial class SlySettingControl : UserControl
    {
        public SlySettingControl()
        {
            InitializeComponent();
        }
    }
}
