/*
 * Tells subscribers which kind of on-screen keyboard a page input asks for, cast by number from
 * the CefSharp WPF text input mode onto the nested enum.
 */
using System;

namespace IXVEVO.Omen.Core.UI.Browser.Delegates
{
    public class VirtualKeyboardRequestedEventArgs : EventArgs
    {
        private CefSharp.Wpf.VirtualKeyboardRequestedEventArgs _cefArgs;
        public VirtualKeyboardRequestedEventArgs(CefSharp.Wpf.VirtualKeyboardRequestedEventArgs args)
        {
            _cefArgs = args;
        }

        public TextInputModeEnum TextInputMode
        {
            get { return (TextInputModeEnum)_cefArgs.TextInputMode; }
        }

        public enum TextInputModeEnum
        {
            Default = 0,
            None = 1,
            Text = 2,
            Tel = 3,
            Url = 4,
            EMail = 5,
            Numeric = 6,
            Decimal = 7,
            Search = 8,
            /// <summary>
            /// Max has the same value 8 as Search, so a mode of 8 compares equal to both names.
            /// </summary>
            Max = 8
        }
    }
}
