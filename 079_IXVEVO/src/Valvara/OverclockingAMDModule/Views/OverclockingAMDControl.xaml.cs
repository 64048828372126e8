/*
 * Code-behind for the overclocking view placed in the feature region; it only loads its XAML.
 */
using IXVEVO.Omen.OverclockingAMDModule.ViewModels;
using System.Windows.Controls;

namespace IXVEVO.Omen.OverclockingAMDModule.Views
{
    public partial class OverclockingAMDControl : UserControl
    {
        public OverclockingAMDControl()
        {
            InitializeComponent();
        }
    }
}
