/*
 * Code-behind for a DPI-mode panel that only loads its markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV3.Views
{
    /// <summary>
    /// DPIMode.xaml 的交互逻辑
    /// </summary>
    public partial class DPIMode : UserControl
    {
        public DPIMode()
        {
            InitializeComponent();
        }
    }
}
