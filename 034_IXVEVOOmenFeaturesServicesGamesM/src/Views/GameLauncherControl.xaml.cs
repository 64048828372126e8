/*
 * Hosts the games dashboard: after loading its XAML, the control creates a new MyGamesV3 view and
 * appends it to mainDashboard, so each instance gets its own.
 */
namespace IXVEVO.Omen.Features.Services.Games.Module.Views
{
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Diagnostics.CodeAnalysis;
    /// <summary>
    /// Interaction logic for GameLauncherControl.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "This class is being used with xaml but gives this build warning.")]
    public partial class GameLauncherControl : UserControl
    {
        public GameLauncherControl()
        {
            this.InitializeComponent();
            this.mainDashboard.Children.Add(new MyGamesV3());
        }
    }
}
