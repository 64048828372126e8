/*
 * Code-behind for the animation view, which the module adds to the Turing lighting region; it only
 * loads XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.TuringLightingModule.Views
{
    /// <summary>
    /// TuringLightingAnimationControl.xaml 的交互逻辑
    /// </summary>
    public partial class TuringLightingAnimationControl : UserControl
    {
        public TuringLightingAnimationControl()
        {
            InitializeComponent();
        }
    }
}
