/*
 * Wraps a CefSharp console message so callers read its level, text, source and line through this
 * library's own event type. Every property reads straight from the wrapped CefSharp arguments,
 * which the constructor stores without a null check.
 */
using CefSharp;
using System;

namespace IXVEVO.Omen.Core.UI.Browser.Delegates
{
    public class ConsoleMessageEventArgs : EventArgs
    {
        private CefSharp.ConsoleMessageEventArgs _cefArgs;
        public ConsoleMessageEventArgs(CefSharp.ConsoleMessageEventArgs args)
        {
            _cefArgs = args;
        }

        /// <summary>
        /// CefSharp's level as this library's LogSeverity (same values).
        /// </summary>
        public LogSeverity Level
        {
            get { return (LogSeverity)_cefArgs.Level; }
        }

        public string Message
        {
            get { return _cefArgs.Message; }
        }

        public string Source
        {
            get { return _cefArgs.Source; }
        }

        public int Line
        {
            get { return _cefArgs.Line; }
        }
    }
}
