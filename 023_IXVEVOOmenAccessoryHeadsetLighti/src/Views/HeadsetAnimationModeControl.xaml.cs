/*
 * Code-behind for the headset animation mode panel; the constructor only loads the XAML, so the
 * layout and bindings are defined in markup.
 */
using System.Windows.Controls;

using static IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts;
using IXVEVO.Omen.Core.UI.Common.ViewModels;

namespace IXVEVO.Omen.AccessoryHeadsetLightingModule.Views
{
    /// <summary>
    /// Interaction logic for HeadsetAnimationModeControl.xaml
    /// </summary>
    public partial class HeadsetAnimationModeControl : UserControl
    {
        public HeadsetAnimationModeControl()
        {
            InitializeComponent();
        }
    }
}
