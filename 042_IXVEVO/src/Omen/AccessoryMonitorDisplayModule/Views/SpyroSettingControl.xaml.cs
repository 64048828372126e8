using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    public partial class SpyroSettingControl : UserControl
    {
        public SpyroSettingControl()
        {
            InitializeComponent();
        }
    }
}
