using IXVEVO.Valvara.OverclockingAMDModule.ViewModels;
using System.Windows.Controls;

namespace IXVEVO.Valvara.OverclockingAMDModule.Views
{
    public partial class OverclockingAMDControl : UserControl
    {
        public OverclockingAMDControl()
        {
            // This view only loads its empty XAML layout.
            InitializeComponent();
        }
    }
}
