/*
 * Opens hyperlinks from this control's content by passing the requested absolute URI to
 * Process.Start, with no other logic beyond InitializeComponent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace IXVEVO.Omen.GameLauncher.Views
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

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // Any exception from starting the process is caught and discarded, so a link that
                // cannot open simply does nothing.
                System.Diagnostics.Process.Start(e.Uri.AbsoluteUri);
            }
            catch (Exception)
            {
            }
        }
    }
}
