/*
 * Code-behind for the light studio view, which the module registers into the feature region.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Hardware.LightStudio.Module.Views
{
    /// <summary>
    /// Interaction logic for LightStudioControl.xaml
    /// </summary>
    public partial class LightStudioControl : UserControl
    {
        public LightStudioControl()
        {
            InitializeComponent();
        }
    }
}
