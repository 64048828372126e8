/*
 * Holds a CefSettings object built from the constructor's four values, exposes those values as
 * read-write properties, and passes the object to Cef.Initialize. Property changes go straight to
 * the wrapped CefSettings, so set them before calling Initialize, because CefSharp reads its
 * settings when it initializes.
 */
using CefSharp;
using CefSharp.Wpf;
using IXVEVO.Omen.Core.Common.Extensions;
using System;

namespace IXVEVO.Omen.Core.UI.Browser.Utilities
{
    public class HPBrowserSettings : IDisposable
    {
        private CefSettings _settings;

        public string AcceptLanguageList {
            get {
                return _settings.AcceptLanguageList;
            }
            set {
                _settings.AcceptLanguageList = value;
            }
        }

        public string BrowserSubprocessPath {
            get {
                return _settings.BrowserSubprocessPath;
            }
            set {
                _settings.BrowserSubprocessPath = value;
            }
        }

        public string CachePath {
            get {
                return _settings.CachePath;
            }
            set {
                _settings.CachePath = value;
            }
        }

        public int RemoteDebuggingPort {
            get {
                return _settings.RemoteDebuggingPort;
            }
            set {

                _settings.RemoteDebuggingPort = value;
            }
        }

        public HPBrowserSettings(string acceptLanguageList, string browserSubprocessPath, string cachePath, int remoteDebuggingPort) {
            _settings = new CefSettings() {
                AcceptLanguageList = acceptLanguageList,
                BrowserSubprocessPath = browserSubprocessPath,
                CachePath = cachePath,
                RemoteDebuggingPort = remoteDebuggingPort,
            };
        }

        public bool Initialize() {
            // Returns CefSharp's success flag unchanged.
            return Cef.Initialize(_settings);
        }

        /// <summary>
        /// Static and tied to no instance: this shuts down CefSharp for the whole process, not just
        /// this settings object.
        /// </summary>
        public static void Shutdown() {
            Cef.Shutdown();
        }

        public void Dispose() {
            // The null-conditional call skips a null settings field; any exception from disposing
            // is logged through the LogError extension and is not rethrown.
            try {
                _settings?.Dispose();
            } catch (Exception ex) {
                this.LogError("HPBrowserSettings Dispose: " + ex.Message);
            }
        }
    }
}
