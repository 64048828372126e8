/*
 * Markup-only view for the off lighting state, registered for navigation by the module; its
 * code-behind only loads markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views
{
    /// <summary>
    /// OffLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class OffLightingControl : UserControl
    {
        public OffLightingControl()
        {
            InitializeComponent();
        }
    }
}
