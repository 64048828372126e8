/*
 * Code-behind whose constructor only loads the XAML, leaving all of the control's content to the
 * markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views.Mew
{
    /// <summary>
    /// MewStaticLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class MewStaticLightingControl : UserControl
    {
        public MewStaticLightingControl()
        {
            InitializeComponent();
        }
    }
}
