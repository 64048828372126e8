/*
 * Loads the XAML layout for the animation lighting panel; the class adds no behaviour of its own.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Views
{
    /// <summary>
    ///     Interaction logic for AnimationLightingControl.xaml
    /// </summary>
    public partial class AnimationLightingControl : UserControl
    {
        public AnimationLightingControl()
        {
            // Builds the element tree from the XAML; named elements are null until this call
            // returns.
            InitializeComponent();
        }
    }
}
