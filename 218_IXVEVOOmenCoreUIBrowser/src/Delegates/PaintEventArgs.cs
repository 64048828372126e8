/*
 * Wraps a CefSharp WPF paint notification so subscribers get the pixel buffer, its width and
 * height, the changed region and whether it belongs to a popup. The dirty region is copied into
 * the nested Rect struct on each read, while Handled writes back to the wrapped CefSharp
 * arguments.
 */
using System;

namespace IXVEVO.Omen.Core.UI.Browser.Delegates
{
    public class PaintEventArgs : EventArgs
    {
        private CefSharp.Wpf.PaintEventArgs _cefArgs;
        public PaintEventArgs(CefSharp.Wpf.PaintEventArgs args)
        {
            _cefArgs = args;
        }

        public Boolean IsPopup
        {
            get { return _cefArgs.IsPopup; }
        }

        public Rect DirtyRect
        {
            // Builds a new Rect on every access from the four CefSharp rectangle fields; for
            // example, a dirty area at 10,20 sized 300x40 yields Rect(10, 20, 300, 40).
            get { return new Rect(_cefArgs.DirtyRect.X, _cefArgs.DirtyRect.Y, _cefArgs.DirtyRect.Width, _cefArgs.DirtyRect.Height); }
        }

        public System.IntPtr Buffer
        {
            get { return _cefArgs.Buffer; }
        }

        public Int32 Width
        {
            get { return _cefArgs.Width; }
        }

        public Int32 Height
        {
            get { return _cefArgs.Height; }
        }

        public bool Handled
        {
            get { return _cefArgs.Handled; }
            set { _cefArgs.Handled = value; }
        }

        public struct Rect
        {
            public Rect(int x, int y, int width, int height)
            {
                X = x;
                Y = y;
                Width = width;
                Height = height;
            }

            public Int32 X
            {
                get; private set;
            }

            public Int32 Y
            {
                get; private set;
            }

            public Int32 Width
            {
                get; private set;
            }

            public Int32 Height
            {
                get; private set;
            }
        }
    }
}
