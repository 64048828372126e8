/*
 * Code-behind that only loads the XAML-defined second version of the animation colour picker.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.ArticunoLightingModule.Views
{
    /// <summary>
    /// Interaction logic for AnimationColorPickerV2.xaml
    /// </summary>
    public partial class AnimationColorPickerV2 : UserControl
    {
        public AnimationColorPickerV2()
        {
            InitializeComponent();
        }
    }
}
