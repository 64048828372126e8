/*
 * Passes a message posted from page JavaScript to subscribers, returning the wrapped CefSharp
 * object's Message as an untyped object.
 */
using CefSharp;
using System;

namespace IXVEVO.Omen.Core.UI.Browser.Delegates
{
    public class JavascriptMessageReceivedEventArgs : EventArgs
    {
        private CefSharp.JavascriptMessageReceivedEventArgs _cefArgs;
        public JavascriptMessageReceivedEventArgs(CefSharp.JavascriptMessageReceivedEventArgs args)
        {
            _cefArgs = args;
        }

        public object Message
        {
            get { return _cefArgs.Message; }
        }
    }
}
