/*
 * Passes a CefSharp status-message change to subscribers, exposing only its text as Value, read
 * from the wrapped arguments.
 */
using CefSharp;
using System;

namespace IXVEVO.Omen.Core.UI.Browser.Delegates
{
    public class StatusMessageEventArgs : EventArgs
    {
        private CefSharp.StatusMessageEventArgs _cefArgs;
        public StatusMessageEventArgs(CefSharp.StatusMessageEventArgs args)
        {
            _cefArgs = args;
        }

        public string Value
        {
            get { return _cefArgs.Value; }
        }
    }
}
