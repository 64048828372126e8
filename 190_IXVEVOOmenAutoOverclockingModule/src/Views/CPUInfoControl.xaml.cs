using System.Windows.Controls;

namespace IXVEVO.Omen.AutoOverclockingModule.Views
{
    /// <summary>
    /// Read-only settings panel of the CPU page for the non-custom presets (SettingInfoRegion).
    /// It takes the CPU page's view model from the region host as its DataContext.
    /// </summary>
    public partial class CPUInfoControl : UserControl
    {
        public CPUInfoControl()
        {
            InitializeComponent();
        }
    }
}
