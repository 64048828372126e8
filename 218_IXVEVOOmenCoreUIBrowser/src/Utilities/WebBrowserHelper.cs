/*
 * Static helpers around CefSharp that delete cookies through the global cookie manager and forward
 * a dependency check to DependencyChecker.
 */
using CefSharp;
using CefSharp.Wpf.Internals;
using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Browser.Utilities
{
    public class WebBrowserHelper
    {
        public static Lazy<bool> IsInitialized { get; set; }

        public static void DeleteCefCookies()
        {
            var manager = Cef.GetGlobalCookieManager(null);
            // The null-conditional call does nothing when no global cookie manager is returned.
            manager?.DeleteCookies("", "");
        }

        public static List<string> CheckDependencies(bool checkOptional, bool packLoadingDisabled, string path, string resourcesDirPath, string browserSubProcessPath, string localePackFile = @"locales\en-US.pak") {
            // Returns DependencyChecker's list unchanged.
            return DependencyChecker.CheckDependencies(checkOptional, packLoadingDisabled, path, resourcesDirPath, browserSubProcessPath, localePackFile);
        }
    }
}
