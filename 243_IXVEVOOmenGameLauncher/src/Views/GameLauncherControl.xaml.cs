/*
 * Hosts the launcher's main view by adding a new MyGamesV3 to mainDashboard, after
 * InitializeComponent has created that element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace IXVEVO.Omen.GameLauncher.Views
{
    /// <summary>
    ///     Interaction logic for GameLauncherControl.xaml
    /// </summary>
    public partial class GameLauncherControl : UserControl
    {
        public GameLauncherControl()
        {
            InitializeComponent();
            mainDashboard.Children.Add(new MyGamesV3());
        }
    }
}
