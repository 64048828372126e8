/*
 * Code-behind that only loads the control's XAML; it has no logic of its own.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for AnimationLightingControl.xaml
    /// </summary>
    public partial class AnimationLightingControl : UserControl
    {
        public AnimationLightingControl()
        {
            InitializeComponent();
        }
    }
}
