/*
 * Code-behind for MegaDriveLightingControl; it adds nothing to UserControl beyond a constructor
 * that builds the content declared in XAML.
 */
using System.Windows.Controls;
using IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views.MegaDrive
{
    /// <summary>
    /// MegaDriveLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class MegaDriveLightingControl : UserControl
    {
        public MegaDriveLightingControl()
        {
            InitializeComponent();
        }
    }
}
