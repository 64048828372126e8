/*
 * Loads the color picker mode view, then sets the inner picker's left margin to 88 and keeps its
 * other margins from the markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseLightingModule.Views
{
    /// <summary>
    /// Interaction logic for MouseColorPickerControl.xaml
    /// </summary>
    public partial class MouseColorPickerControl : UserControl
    {
        public MouseColorPickerControl()
        {
            InitializeComponent();

            var margin = colorPickerControl.Margin;
            margin.Left = 88;
            // The edited struct copy takes effect only once it is assigned back.
            colorPickerControl.Margin = margin;
        }
    }
}
