// Stands in for CefSharp's Cef, CefSettings and the global cookie manager (CefSharp.Core).
// Plain stand-in: there is no Chromium engine, so nothing is started and no cookies are kept.
using System;

namespace CefSharp
{
    public static class Cef
    {
        public static bool IsInitialized { get; private set; }

        public static bool Initialize(CefSettings settings)
        {
            IsInitialized = true;
            return true;
        }

        public static void Shutdown()
        {
            IsInitialized = false;
        }

        public static ICookieManager GetGlobalCookieManager(ICompletionCallback callback)
        {
            return new CookieManager();
        }

        private sealed class CookieManager : ICookieManager
        {
            public bool DeleteCookies(string url, string name)
            {
                return true;
            }
        }
    }

    public class CefSettings : IDisposable
    {
        public string AcceptLanguageList { get; set; }
        public string BrowserSubprocessPath { get; set; }
        public string CachePath { get; set; }
        public int RemoteDebuggingPort { get; set; }

        public void Dispose()
        {
        }
    }

    public interface ICookieManager
    {
        bool DeleteCookies(string url, string name);
    }

    public interface ICompletionCallback
    {
    }
}
