/*
 * Code-behind that only builds the view from its XAML markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV2.Views
{
    public partial class DPIMode : UserControl
    {
        public DPIMode()
        {
            InitializeComponent();
        }
    }
}
