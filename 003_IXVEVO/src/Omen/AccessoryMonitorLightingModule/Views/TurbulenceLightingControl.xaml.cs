/*
 * Wrapper view added to the feature region for its accessory; after loading its markup it hosts a
 * new TurbulenceLightingControlV2 as content.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views
{
    /// <summary>
    /// TurbulenceLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class TurbulenceLightingControl : UserControl
    {
        public TurbulenceLightingControl()
        {
            InitializeComponent();
            this.TurbulenceLightingContent.Content = new TurbulenceLightingControlV2();
        }
    }
}
