/*
 * Reports a failed CefSharp load through this library's event type: the URL, a numeric code and
 * the error text.
 */
using CefSharp;
using System;

namespace IXVEVO.Omen.Core.UI.Browser.Delegates
{
    public class LoadErrorEventArgs : EventArgs
    {
        private CefSharp.LoadErrorEventArgs _cefArgs;
        public LoadErrorEventArgs(CefSharp.LoadErrorEventArgs args)
        {
            _cefArgs = args;
        }

        public string FailedUrl
        {
            get { return _cefArgs.FailedUrl; }
        }

        public int ErrorCode
        {
            // Casts CefSharp's error code enum to its underlying integer value.
            get { return (int)_cefArgs.ErrorCode; }
        }

        public String ErrorText
        {
            get { return _cefArgs.ErrorText; }
        }
    }
}
