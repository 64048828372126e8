/*
 * Reports a CefSharp loading-state change through this library's event type: whether the page is
 * loading, and whether back, forward and reload are available. Each value is read live from the
 * wrapped CefSharp arguments.
 */
using CefSharp;
using System;

namespace IXVEVO.Omen.Core.UI.Browser.Delegates
{
    public class LoadingStateChangedEventArgs : EventArgs
    {
        private CefSharp.LoadingStateChangedEventArgs _cefArgs;
        public LoadingStateChangedEventArgs(CefSharp.LoadingStateChangedEventArgs args)
        {
            _cefArgs = args;
        }

        public bool CanGoForward
        {
            get { return _cefArgs.CanGoForward; }
        }

        public bool CanGoBack
        {
            get { return _cefArgs.CanGoBack; }
        }

        public bool CanReload
        {
            get { return _cefArgs.CanReload; }
        }

        public bool IsLoading
        {
            get { return _cefArgs.IsLoading; }
        }
    }
}
