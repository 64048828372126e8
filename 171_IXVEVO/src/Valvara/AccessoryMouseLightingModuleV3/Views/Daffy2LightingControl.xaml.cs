/*
 * Code-behind for the Daffy2 lighting view that only loads its markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV3.Views
{
    public partial class Daffy2LightingControl : UserControl
    {
        public Daffy2LightingControl()
        {
            InitializeComponent();
        }
    }
}
