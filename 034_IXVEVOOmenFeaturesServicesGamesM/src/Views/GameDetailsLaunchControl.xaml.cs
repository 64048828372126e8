/*
 * Code-behind for the game details launch control, whose hyperlink handler opens the link's
 * address through the operating system shell and logs any failure.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace IXVEVO.Omen.Features.Services.Games.Module.Views
{
    /// <summary>
    /// Interaction logic for GameDetailsLaunchControl.xaml
    /// </summary>
    public partial class GameDetailsLaunchControl : UserControl
    {
        public GameDetailsLaunchControl()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs requestNavigateEventArgs)
        {
            try
            {
                // UseShellExecute lets the system's default handler open the URL instead of
                // treating it as an executable path.
                Process.Start(new ProcessStartInfo(requestNavigateEventArgs.Uri.AbsoluteUri) { UseShellExecute = true });
                // Handled is set only after a successful start; on an exception it stays unset and
                // the error is only logged.
                requestNavigateEventArgs.Handled = true;
            }
            catch (System.Exception exception)
            {
                this.LogException(exception);
            }
        }
    }
}
