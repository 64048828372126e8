/*
 * Code-behind for the Drake2 lighting view that only loads its markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV3.Views
{
    public partial class Drake2LightingControl : UserControl
    {
        public Drake2LightingControl()
        {
            InitializeComponent();
        }
    }
}
