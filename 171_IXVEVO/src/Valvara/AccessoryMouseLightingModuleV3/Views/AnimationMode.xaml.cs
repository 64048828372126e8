/*
 * Code-behind for an animation-mode panel that loads its markup and then sets the effect combo
 * box's left margin to 136.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV3.Views
{
    /// <summary>
    /// AnimationMode.xaml 的交互逻辑
    /// </summary>
    public partial class AnimationMode : UserControl
    {
        public AnimationMode()
        {
            InitializeComponent();
            // Thickness is a struct, so it is copied, changed and assigned back.
            var margin = effectComboBox.Margin;
            margin.Left = 136.0;
            effectComboBox.Margin = margin;
        }
    }
}
