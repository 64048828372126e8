/*
 * Code-behind that only loads the XAML layout for the view Prism places in FeatureRegion.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV2.Views
{
    public partial class AccessoryMouseLightingV2Control : UserControl
    {
        public AccessoryMouseLightingV2Control()
        {
            InitializeComponent();
        }
    }
}
