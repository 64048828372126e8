/*
 * Code-behind for SlyStaticLightingControl, which only loads its XAML-defined content in the
 * constructor.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views.Sly
{
    /// <summary>
    /// SlyStaticLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class SlyStaticLightingControl : UserControl
    {
        public SlyStaticLightingControl()
        {
            InitializeComponent();
        }
    }
}
