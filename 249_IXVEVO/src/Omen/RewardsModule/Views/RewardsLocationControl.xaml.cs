/*
 * Code-behind for a rewards location view that loads its XAML layout and opens hyperlinks from
 * that markup outside the app, logging any failure instead of throwing.
 */
using System;
using System.Windows.Controls;
using System.Windows.Navigation;
using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.RewardsModule.Views
{
    /// <summary>
    /// Interaction logic for RewardsLocationControl.xaml
    /// </summary>
    public sealed partial class RewardsLocationControl : UserControl
    {
        public RewardsLocationControl()
        {
            InitializeComponent();
        }

        private void OnHyperlinkRequestNavigate(object sender, RequestNavigateEventArgs requestNavigateEventArgs)
        {
            try
            {
                // UseShellExecute hands the URI to the shell, which opens it with the program
                // registered for its scheme.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(requestNavigateEventArgs.Uri.AbsoluteUri) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                // Any launch error is only logged, so the view stays usable.
                this.LogError(string.Format("{0}::{1} Exception: {2}", nameof(RewardsLocationControl), nameof(OnHyperlinkRequestNavigate), ex));
            }
        }

    }
}
