/*
 * Loads the XAML layout of the colour picker used by the animation lighting panel, and adds no
 * logic.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Views
{
    /// <summary>
    ///     Interaction logic for AnimationLightingControlColorPicker.xaml
    /// </summary>
    public partial class AnimationLightingControlColorPicker : UserControl
    {
        public AnimationLightingControlColorPicker()
        {
            // Builds the element tree from the XAML; named elements are null until this call
            // returns.
            InitializeComponent();
        }
    }
}
