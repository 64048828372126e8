/*
 * Code-behind that loads the XAML layout, then repositions two named picker controls.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV2.Views
{
    public partial class StaticMode : UserControl
    {
        public StaticMode()
        {
            InitializeComponent();
            // This runs after InitializeComponent, so these margins replace any set in XAML; both
            // pickers sit 136 from the left.
            this.ColorInputPicker.Margin = new System.Windows.Thickness(136, 111, 0, 0);
            this.KBBasicAdvPicker.Margin = new System.Windows.Thickness(136, 40, 0, 0);
        }
    }
}
