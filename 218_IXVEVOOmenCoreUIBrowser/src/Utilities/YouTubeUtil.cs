using System;
using System.Diagnostics;

namespace IXVEVO.Omen.Core.UI.Browser.Utilities
{
    /// <summary>
    /// Helpers for YouTube videos shown in the embedded browser: embed URLs and the navigation rule
    /// that keeps embed pages in the control and opens every other web link in the system browser.
    /// </summary>
    public static class YouTubeUtil
    {
        public const string YOUTUBE = "youtube.com";
        public const string YOUTUBE_EMBED_BASE = "https://www.youtube.com/embed";
        public const string YOUTUBE_EMBED_URL_MUTE_AUTOPLAY = "https://www.youtube.com/embed/{0}?fs=0&modestbranding=1&rel=0&mute=1&autoplay=1";

        private const string EMBED_SEGMENT = "/embed/";

        /// <summary>
        /// The video id of an embed URL: the path part after "/embed/", up to the next '/', '?' or '#'.
        /// Empty when the URL holds no embed part.
        /// </summary>
        public static string GetYouTubeVideoIdFromEmbed(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return string.Empty;
            }

            int start = url.IndexOf(EMBED_SEGMENT, StringComparison.OrdinalIgnoreCase);
            if (start < 0)
            {
                return string.Empty;
            }

            start += EMBED_SEGMENT.Length;
            int end = url.IndexOfAny(new[] { '/', '?', '#', '&' }, start);
            return end < 0 ? url.Substring(start) : url.Substring(start, end - start);
        }

        public static string CreateUrl(string urlFormat, string videoId)
        {
            return string.Format(urlFormat, videoId);
        }

        /// <summary>
        /// Returning true cancels in-browser navigation after opening the link externally; embed
        /// URLs and non-http schemes stay in the control.
        /// </summary>
        public static bool OnNavigationHelper(string uri)
        {
            if (!uri.StartsWith(YOUTUBE_EMBED_BASE) && IsHttpString(uri))
            {
                Process.Start(new ProcessStartInfo(uri) { UseShellExecute = true });
                return true;
            }

            return false;
        }

        private static bool IsHttpString(string uri)
        {
            return Uri.TryCreate(uri, UriKind.Absolute, out Uri uriResult) && (uriResult.Scheme == Uri.UriSchemeHttps || uriResult.Scheme == Uri.UriSchemeHttp);
        }
    }
}
