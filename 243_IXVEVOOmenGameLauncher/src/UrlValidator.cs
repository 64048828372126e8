/*
 * Checks and rewrites link strings. SetProperFormat rejects parent-directory segments, rebuilds
 * links containing the wikipedia marker with the https en. prefix, and otherwise forces an https
 * scheme with a www host prefix. LinkContainsPlatformName runs a case-insensitive substring test
 * and logs an error when it finds no match.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using System;

namespace IXVEVO.Omen.GameLauncher
{
    public class UrlValidator
    {
        private const string HTTPS = "https://";

        private const string HTTP          = "http://";
        private const string WWW           = "www.";
        private const string HTTPS_EN      = "https://en.";
        private const string DIRECTORY_TRAVERSAL = @"../";
        private const string WIKIPEDIA     = "wikipedia";

        public static bool LinkContainsPlatformName(string link, string name)
        {
            if (string.IsNullOrEmpty(link))
            {
                return false;
            }

            // A null name throws ArgumentNullException from IndexOf.
            if (link.IndexOf(name, StringComparison.OrdinalIgnoreCase) != -1)
            {
                return true;
            }

            OMENEventSource.Log.Error("UrlValidator: link: " + link + ", did not contain name: " + name + ".");
            return false;
        }

        public static string SetProperFormat(string link)
        {
            if (string.IsNullOrEmpty(link) || link.Contains(DIRECTORY_TRAVERSAL))
            {
                return string.Empty;
            }

            if (link.ToLower().Contains(WIKIPEDIA))
            {
                // Everything before the marker, including the scheme and any language subdomain,
                // is dropped and replaced by the https en. prefix.
                return link.Substring(link.IndexOf(WIKIPEDIA, StringComparison.OrdinalIgnoreCase)).Insert(0, HTTPS_EN);
            }

            if (link.StartsWith("https://www.", StringComparison.OrdinalIgnoreCase))
            {
                return link;
            }

            if (link.StartsWith(HTTPS, StringComparison.OrdinalIgnoreCase) && !link.ToLower().Contains("https://www."))
            {
                return link.Replace(HTTPS,"https://www.");
            }

            if (link.StartsWith(HTTP, StringComparison.OrdinalIgnoreCase) && !link.ToLower().Contains("http://www."))
            {
                return link.Replace(HTTP, "https://www.");
            }

            if (link.StartsWith("http://www.", StringComparison.OrdinalIgnoreCase))
            {
                return link.Replace(HTTP, HTTPS);
            }

            if (link.StartsWith(WWW, StringComparison.OrdinalIgnoreCase))
            {
                return link.Insert(0, HTTPS);
            }

            return link.Insert(0, HTTPS + WWW);
        }
    }
}
