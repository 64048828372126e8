/*
 * Code-behind for the AddApps control: the constructor only runs InitializeComponent, with no
 * added handlers or state.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Core.HypervisorInteraction;
using IXVEVO.Omen.Core.Logging;

namespace IXVEVO.Omen.GameLauncher.Views
{
    /// <summary>
    /// Interaction logic for AddApps.xaml
    /// </summary>
    public partial class AddApps : UserControl
    {
        public AddApps()
        {
            InitializeComponent();
        }
    }
}
