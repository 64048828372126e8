/*
 * Loads the Zazu lighting XAML, then fills its ZazuContent host with a new ZazuV2UI, so each
 * control gets its own inner view instance.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryHeadsetLightingModule.Views
{
    /// <summary>
    /// AccessoryHeadsetZazuLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class AccessoryHeadsetZazuLightingControl : UserControl
    {
        public AccessoryHeadsetZazuLightingControl()
        {
            InitializeComponent();
            ZazuContent.Content = new ZazuV2UI();
        }
    }
}
