using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.GameLauncher.Views
{
    /// <summary>
    /// Interaction logic for AddAppsDrx.xaml
    /// </summary>
    public partial class AddAppsDrx : UserControl
    {
        public AddAppsDrx()
        {
            // Loads the AddAppsDrx.xaml layout before any of its named elements are used.
            InitializeComponent();
        }
    }
}
