/*
 * Code-behind for the view the module adds when the accessory is attached; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Views
{
    /// <summary>
    /// MegaDriveGearSwitchControl.xaml 的交互逻辑
    /// </summary>
    public partial class MegaDriveGearSwitchControl : UserControl
    {
        public MegaDriveGearSwitchControl()
        {
            InitializeComponent();
        }
    }
}
