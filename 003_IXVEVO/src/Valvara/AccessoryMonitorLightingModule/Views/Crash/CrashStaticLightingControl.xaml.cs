/*
 * Code-behind whose constructor only calls InitializeComponent, so all of the control's content
 * comes from the matching XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views.Crash
{
    /// <summary>
    /// CrashStaticLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class CrashStaticLightingControl : UserControl
    {
        public CrashStaticLightingControl()
        {
            InitializeComponent();
        }
    }
}
