/*
 * Markup-only view whose constructor just loads its markup; each EwokLightingControl creates and
 * hosts its own instance.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views
{
    /// <summary>
    /// EwokV2UI.xaml 的交互逻辑
    /// </summary>
    public partial class EwokV2UI : UserControl
    {
        public EwokV2UI()
        {
            InitializeComponent();
        }
    }
}
