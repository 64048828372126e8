/*
 * Code-behind that only loads its XAML layout; the module adds this view to ColorPickerRegion.
 */
using IXVEVO.Omen.AccessoryMouseLightingModuleV2.Models;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV2.Views
{
    public partial class AnimationMode : UserControl
    {
        public AnimationMode()
        {
            InitializeComponent();
        }
    }
}
