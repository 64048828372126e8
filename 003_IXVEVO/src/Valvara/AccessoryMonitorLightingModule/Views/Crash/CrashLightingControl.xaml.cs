/*
 * Code-behind for CrashLightingControl; it declares nothing beyond a constructor that builds the
 * content defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views.Crash
{
    /// <summary>
    /// CrashLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class CrashLightingControl : UserControl
    {
        public CrashLightingControl()
        {
            InitializeComponent();
        }
    }
}
