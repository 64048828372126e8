using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    public partial class PaRappaSettingControl : UserControl
    {
        public PaRappaSettingControl()
        {
            InitializeComponent();
        }
    }
}
