/*
 * Task light view registered for navigation by the module; its constructor only loads the markup,
 * with no code-side setup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views
{
    /// <summary>
    /// TaskLightLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class TaskLightLightingControl : UserControl
    {
        public TaskLightLightingControl()
        {
            InitializeComponent();
        }
    }
}
