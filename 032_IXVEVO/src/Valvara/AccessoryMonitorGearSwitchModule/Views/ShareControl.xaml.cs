/*
 * Code-behind that only calls InitializeComponent, so all of the control's content comes from its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Views
{
    /// <summary>
    /// ShareControl.xaml 的解析逻辑
    /// </summary>
    public partial class ShareControl : UserControl
    {
        public ShareControl()
        {
            InitializeComponent();
        }
    }
}
