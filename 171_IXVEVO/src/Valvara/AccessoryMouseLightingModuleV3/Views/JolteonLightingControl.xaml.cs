/*
 * Code-behind for the Jolteon lighting view that only loads its markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV3.Views
{
    public partial class JolteonLightingControl : UserControl
    {
        public JolteonLightingControl()
        {
            InitializeComponent();
        }
    }
}
