/*
 * Code-behind for the light studio view, which the module shows in the feature region.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.LightStudioModule.Views
{
    public partial class LightStudioControl : UserControl
    {
        public LightStudioControl()
        {
            InitializeComponent();
        }
    }
}
