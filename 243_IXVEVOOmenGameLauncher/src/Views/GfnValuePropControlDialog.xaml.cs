/*
 * Shows a WebView2 page in a dialog. Links that ask for a new window go to the system's default
 * handler instead.
 */
using System;
using Microsoft.Web.WebView2.Core;
using System.Diagnostics;
using IXVEVO.Omen.Core.Common.DPI;

namespace IXVEVO.Omen.GameLauncher.Views
{
    public partial class GFNValuePropControlDialog : ScaledDialog
    {
        public GFNValuePropControlDialog()
        {
            this.InitializeComponent();

            SetupBrowser();

        }

        private void SetupBrowser()
        {
            Browser.CoreWebView2InitializationCompleted += (_, p) =>
            {
                // If the browser failed to initialize or has no core, no link handler is attached.
                if (!p.IsSuccess || Browser.CoreWebView2 == null)
                    return;
                Browser.CoreWebView2.NewWindowRequested += (s, e) =>
                {
                    // The new window is always suppressed. Only absolute http or https URIs go to
                    // Process.Start, but the analytics event is logged for every request,
                    // including rejected ones.
                    e.Handled = true;
                    if (Uri.TryCreate(e.Uri, UriKind.Absolute, out Uri uri)
                        && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                    {
                        Process.Start(uri.AbsoluteUri);
                    }
                    GameLauncherAnalytics.TrackValuePropPromoLinkClickedEvent();
                };
            };
        }
    }
}
