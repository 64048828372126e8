/*
 * Markup-only view whose constructor loads its markup; each TurbulenceLightingControl creates and
 * hosts its own instance.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views
{
    /// <summary>
    /// TurbulenceLightingControlV2.xaml 的交互逻辑
    /// </summary>
    public partial class TurbulenceLightingControlV2 : UserControl
    {
        public TurbulenceLightingControlV2()
        {
            InitializeComponent();
        }
    }
}
