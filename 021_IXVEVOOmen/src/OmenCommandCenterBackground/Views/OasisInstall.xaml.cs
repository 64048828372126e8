/*
 * Code-behind that loads the control's XAML and binds it to a new OasisInstallViewModel.
 */
using System.Windows.Controls;
using IXVEVO.Omen.OmenCommandCenterBackground.ViewModels;

namespace IXVEVO.Omen.OmenCommandCenterBackground.Views
{
    public partial class OasisInstall : UserControl
    {
        public OasisInstall()
        {
            InitializeComponent();

            DataContext = new OasisInstallViewModel();
        }
    }
}
