/*
 * Loads the animation mode view, then overrides the left margin that the markup gives the effect
 * combo box.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseLightingModule.Views
{
    public partial class MouseAnimationModeControl : UserControl
    {
        public MouseAnimationModeControl()
        {
            InitializeComponent();

            // Shift the ComboBox to the right.
            var margin = effectComboBox.Margin;
            margin.Left = 136;
            // Margin is a Thickness struct, so the edited copy must be assigned back for the
            // change to apply.
            effectComboBox.Margin = margin;
            
        }
    }
}
