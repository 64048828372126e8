using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    public partial class RathDisplayControl : UserControl
    {
        public RathDisplayControl()
        {
            InitializeComponent();
        }
    }
}
