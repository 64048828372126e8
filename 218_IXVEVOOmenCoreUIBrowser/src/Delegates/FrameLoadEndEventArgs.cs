/*
 * Exposes the URL and HTTP status of a finished CefSharp frame load through this library's event
 * type.
 */
using CefSharp;
using System;

namespace IXVEVO.Omen.Core.UI.Browser.Delegates
{
    public class FrameLoadEndEventArgs : EventArgs
    {
        private CefSharp.FrameLoadEndEventArgs _cefArgs;
        public FrameLoadEndEventArgs(CefSharp.FrameLoadEndEventArgs args)
        {
            _cefArgs = args;
        }

        public string Url
        {
            get { return _cefArgs.Url; }
        }

        public int HttpStatusCode
        {
            get { return _cefArgs.HttpStatusCode; }
            // Writes through to the wrapped CefSharp arguments rather than storing a value in this
            // object.
            set { _cefArgs.HttpStatusCode = value; }
        }
    }
}
