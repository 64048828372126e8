/*
 * Backs a game-information user control that opens hyperlinks in the system's default handler and
 * closes the platform list popup whenever its content scrolls.
 */
namespace IXVEVO.Omen.Features.Services.Games.Module.Views
{
    using IXVEVO.Omen.Core.Common.Extensions;
    using IXVEVO.Omen.Features.Services.Games.Common.Utils;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Controls;
    using System.Windows.Navigation;

    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "This class is being used with xaml but gives this build warning.")]
    public partial class GameInfoPopUpControl : UserControl
    {
        public GameInfoPopUpControl()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs requestNavigateEventArgs)
        {
            try
            {
                // Handled is set only after a successful launch, so on failure the exception is
                // logged and the event keeps routing.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(requestNavigateEventArgs.Uri.AbsoluteUri) { UseShellExecute = true });
                requestNavigateEventArgs.Handled = true;
            }
            catch (Exception exc)
            {
                this.LogException(exc);
            }
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // ScrollChanged also fires on extent and viewport changes, so layout changes close the
            // list as well as user scrolling.
            this.PlatformListPopUp.IsOpen = false;
        }
    }
}
