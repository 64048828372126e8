/*
 * Code-behind for SlyLightingControl; its constructor only loads the XAML markup that defines the
 * control's content.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views.Sly
{
    /// <summary>
    /// SlyLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class SlyLightingControl : UserControl
    {
        public SlyLightingControl()
        {
            InitializeComponent();
        }
    }
}
