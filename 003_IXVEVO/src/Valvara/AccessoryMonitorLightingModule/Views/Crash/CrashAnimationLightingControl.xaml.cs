/*
 * Code-behind for a user control whose content is all in its XAML; the constructor only loads that
 * markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views.Crash
{
    /// <summary>
    /// CrashAnimationLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class CrashAnimationLightingControl : UserControl
    {
        public CrashAnimationLightingControl()
        {
            InitializeComponent();
        }
    }
}
