/*
 * Code-behind for the create-preset view, which the module adds by name to the center region
 * regardless of chipset.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AutoOverclockingModule.Views
{
    /// <summary>
    /// AutoOverclockingCreatePreset.xaml 的互動邏輯
    /// </summary>
    public partial class AutoOverclockingCreatePreset : UserControl
    {
        public AutoOverclockingCreatePreset()
        {
            InitializeComponent();
        }
    }
}
