/*
 * Code-behind for TooltipControl, whose hyperlink handler opens absolute, well-formed URIs through
 * the shell and ignores relative or malformed ones.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.Views
{
    /// <summary>
    /// Interaction logic for TooltipControl.xaml
    /// </summary>
    public partial class TooltipControl : UserControl
    {
        public TooltipControl()
        {
            InitializeComponent();
        }
        private void Navigation(object sender, RequestNavigateEventArgs e)
        {
            if (!Uri.IsWellFormedUriString(e.Uri.ToString(), UriKind.Absolute))
            {
                return;
            }

            // UseShellExecute is set because, without it, Process.Start treats a URL as an
            // executable path and fails.
            _ = Process.Start(new ProcessStartInfo(e.Uri.ToString()) { UseShellExecute = true });
        }
    }
}
