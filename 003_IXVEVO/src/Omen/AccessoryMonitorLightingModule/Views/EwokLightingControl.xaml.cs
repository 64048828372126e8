/*
 * Wrapper view that, once its markup has loaded, places a newly created EwokV2UI instance into its
 * content host.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views
{
    /// <summary>
    /// EwokLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class EwokLightingControl : UserControl
    {
        public EwokLightingControl()
        {
            InitializeComponent();
            this.EwokContent.Content = new EwokV2UI();
        }
    }
}
