using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    public partial class RatchetSettingControl : UserControl
    {
        public RatchetSettingControl()
        {
            InitializeComponent();
        }
    }
}
