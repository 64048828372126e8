using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Launch.Module.Views
{
    /// <summary>
    /// Interaction logic for LaunchV2.xaml
    /// </summary>
    public partial class LaunchV2 : UserControl
    {
        public LaunchV2()
        {
            // Container for the home layout, which LaunchView creates in code.
            InitializeComponent();
        }
    }
}
