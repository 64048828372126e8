/*
 * Code-behind for the feature tile the module places in the feature region; it only loads XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.TuringLightingModule.Views
{
    /// <summary>
    /// TuringLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class TuringLightingControl : UserControl
    {
        public TuringLightingControl()
        {
            InitializeComponent();
        }
    }
}
