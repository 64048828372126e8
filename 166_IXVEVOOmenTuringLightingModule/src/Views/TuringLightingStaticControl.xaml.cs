/*
 * Code-behind for the static view, which the module adds to the Turing lighting region; it only
 * loads XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.TuringLightingModule.Views
{
    /// <summary>
    /// TuringLightingStaticControl.xaml 的交互逻辑
    /// </summary>
    public partial class TuringLightingStaticControl : UserControl
    {
        public TuringLightingStaticControl()
        {
            InitializeComponent();
        }
    }
}
