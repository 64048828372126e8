/*
 * Code-behind for the LightStudioWidget user control; it only loads its markup and adds no logic.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Launch.Module.Views
{
    /// <summary>
    /// Interaction logic for LightStudioWidget.xaml
    /// </summary>
    public partial class LightStudioWidget : UserControl
    {
        public LightStudioWidget()
        {
            InitializeComponent();
        }
    }
}
