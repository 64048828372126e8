/*
 * Code-behind whose only member is a constructor that loads the XAML markup defining this
 * control's content.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views.MegaDrive
{
    /// <summary>
    /// MegaDriveStaticLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class MegaDriveStaticLightingControl : UserControl
    {
        public MegaDriveStaticLightingControl()
        {
            InitializeComponent();
        }
    }
}
