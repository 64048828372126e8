using System.Windows;
using System.Windows.Input;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.UI.Browser.Controls;
using IXVEVO.Omen.Core.UI.Browser.Utilities;
using System.Windows.Controls;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Features.Services.Launch.Module.Views
{
    public partial class BrowseWrap : UserControl
    {
        /// <summary>
        /// Holds the browser control made last, by any BrowseWrap. A URL change disposes only the
        /// video shown by the instance whose URL changed.
        /// </summary>
        static HPChromiumControl _hPChromiumControl;

        public static readonly DependencyProperty CodeNameProperty =
            DependencyProperty.Register(nameof(CodeName), typeof(string), typeof(BrowseWrap), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty UrlProperty =
            DependencyProperty.Register(nameof(Url), typeof(string), typeof(BrowseWrap), new PropertyMetadata(string.Empty, OnUrlChanged));

        public BrowseWrap()
        {
            this.InitializeComponent();
        }

        public string CodeName
        {
            get
            {
                return (string)this.GetValue(CodeNameProperty);
            }

            set
            {
                this.SetValue(CodeNameProperty, value);
            }
        }

        public string Url
        {
            get
            {
                return (string)this.GetValue(UrlProperty);
            }

            set
            {
                this.SetValue(UrlProperty, value);
            }
        }

        /// <summary>
        /// Runs on every Url change, including a change to a non-video URL. This instance's previous
        /// browser is disposed first, so a non-YouTube or null URL leaves the host empty.
        /// </summary>
        private static void OnUrlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (((BrowseWrap)d).HeroChromiumControl.Content as HPChromiumControl)?.Dispose();

            var dBrowseWrap = (BrowseWrap)d;

            var url = e.NewValue as string;
            // Only YouTube URLs get a browser. Anything else stops here after the old one has been
            // released and removed.
            if (url == null || !url.Contains(YouTubeUtil.YOUTUBE))
            {
                dBrowseWrap.HeroChromiumControl.Content = null;
                return;
            }
            
            string videoId = YouTubeUtil.GetYouTubeVideoIdFromEmbed(url);
            // Rebuilds the URL from the video id alone, so the view always opens the muted
            // autoplay embed, whatever query the bound URL carried.
            url = YouTubeUtil.CreateUrl(YouTubeUtil.YOUTUBE_EMBED_URL_MUTE_AUTOPLAY, videoId);

            // Navigation is routed through the YouTube helper, which decides whether the browser
            // follows each link.
            _hPChromiumControl = new HPChromiumControl(url)
            {   RequestHandler = new BeforeNavigationRequestHandler(OnNavigation),
                LifeSpanHandler = new HPBrowserLifeSpanHandler()
            };

            dBrowseWrap.HeroChromiumControl.Content = _hPChromiumControl;
        }

        private static bool OnNavigation(string uri)
        {
            return YouTubeUtil.OnNavigationHelper(uri);
        }

        private void UserControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Reports the click with this tile's CodeName. An unset CodeName is sent as an empty
            // string.
            SharedAnalyticsCalls.TrackHomeVideoClicked(CodeName);
            // Leaves the event unhandled so the embedded video still receives the click.
            e.Handled = false;
        }
    }
}
