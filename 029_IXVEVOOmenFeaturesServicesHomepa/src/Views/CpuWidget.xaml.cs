using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.Views
{
    /// <summary>
    /// Interaction logic for CpuWidget.xaml
    /// </summary>
    public partial class CpuWidget : UserControl
    {
        public CpuWidget()
        {
            // Loads the layout from CpuWidget.xaml; without this call the control draws nothing.
            InitializeComponent();
        }
    }
}
