/*
 * WPF user control whose visuals are declared entirely in its XAML markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    /// <summary>
    /// VillagerShareControl.xaml 的互動邏輯
    /// </summary>
    public partial class VillagerShareControl : UserControl
    {
        public VillagerShareControl()
        {
            // Builds the element tree from that markup.
            InitializeComponent();
        }
    }
}
