/*
 * Wraps a CefSharp frame-load-start event so subscribers read only the URL being loaded, taken
 * from the wrapped arguments.
 */
using CefSharp;
using System;

namespace IXVEVO.Omen.Core.UI.Browser.Delegates
{
    public class FrameLoadStartEventArgs : EventArgs
    {
        private CefSharp.FrameLoadStartEventArgs _cefArgs;
        public FrameLoadStartEventArgs(CefSharp.FrameLoadStartEventArgs args)
        {
            _cefArgs = args;
        }

        public string Url
        {
            get { return _cefArgs.Url; }
        }
    }
}
