using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Views
{
    /// <summary>
    /// Left navigation: the gear buttons with their pages. Shown in MenuRegion.
    /// </summary>
    public partial class MenuControl : UserControl
    {
        public MenuControl()
        {
            InitializeComponent();
        }
    }
}
