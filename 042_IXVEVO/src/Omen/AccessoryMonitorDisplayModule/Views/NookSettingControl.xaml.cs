using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    public partial class NookSettingControl : UserControl
    {
        public NookSettingControl()
        {
            InitializeComponent();
        }
    }
}
