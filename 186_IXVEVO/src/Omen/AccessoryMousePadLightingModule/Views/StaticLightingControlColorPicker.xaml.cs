/*
 * Loads the XAML layout of the colour picker used by the static lighting panel, and adds no logic.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Views
{
    /// <summary>
    ///     Interaction logic for StaticLightingControlColorPicker.xaml
    /// </summary>
    public partial class StaticLightingControlColorPicker : UserControl
    {
        public StaticLightingControlColorPicker()
        {
            // Builds the element tree from the XAML; named elements are null until this call
            // returns.
            InitializeComponent();
        }
    }
}
