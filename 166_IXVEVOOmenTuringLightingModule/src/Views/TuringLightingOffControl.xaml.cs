/*
 * Code-behind for the off view, which the module adds to the Turing lighting region; it only loads
 * XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.TuringLightingModule.Views
{
    /// <summary>
    /// TuringLightingOffControl.xaml 的交互逻辑
    /// </summary>
    public partial class TuringLightingOffControl : UserControl
    {
        public TuringLightingOffControl()
        {
            InitializeComponent();
        }
    }
}
