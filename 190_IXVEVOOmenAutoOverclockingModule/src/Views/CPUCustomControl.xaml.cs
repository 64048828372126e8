using System.Windows.Controls;

namespace IXVEVO.Omen.AutoOverclockingModule.Views
{
    /// <summary>
    /// Custom preset panel of the CPU page: the sliders the user edits (SettingInfoRegion).
    /// It takes the CPU page's view model from the region host as its DataContext.
    /// </summary>
    public partial class CPUCustomControl : UserControl
    {
        public CPUCustomControl()
        {
            InitializeComponent();
        }
    }
}
