using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.Views
{
    /// <summary>
    /// Interaction logic for GpuWidget.xaml
    /// </summary>
    public partial class GpuWidget : UserControl
    {
        public GpuWidget()
        {
            // Builds the visual tree from GpuWidget.xaml; without it the tile stays blank.
            InitializeComponent();
        }
    }
}
