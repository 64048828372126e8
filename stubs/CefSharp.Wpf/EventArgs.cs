// Stands in for CefSharp's event arguments and the enums they carry (CefSharp, CefSharp.Enums,
// CefSharp.Structs, CefSharp.Wpf). Plain stand-in: plain value holders.
using System;

namespace CefSharp
{
    public enum LogSeverity
    {
        Default = 0,
        Verbose = 1,
        Info = 2,
        Warning = 3,
        Error = 4,
        Fatal = 5,
        Disable = 99
    }

    public enum CefErrorCode
    {
        None = 0,
        Failed = -2
    }

    public class JavascriptMessageReceivedEventArgs : EventArgs
    {
        public JavascriptMessageReceivedEventArgs(object message)
        {
            Message = message;
        }

        public object Message { get; }
    }

    public class ConsoleMessageEventArgs : EventArgs
    {
        public ConsoleMessageEventArgs(LogSeverity level, string message, string source, int line)
        {
            Level = level;
            Message = message;
            Source = source;
            Line = line;
        }

        public LogSeverity Level { get; }
        public string Message { get; }
        public string Source { get; }
        public int Line { get; }
    }

    public class LoadingStateChangedEventArgs : EventArgs
    {
        public LoadingStateChangedEventArgs(bool canGoForward, bool canGoBack, bool isLoading)
        {
            CanGoForward = canGoForward;
            CanGoBack = canGoBack;
            CanReload = !isLoading;
            IsLoading = isLoading;
        }

        public bool CanGoForward { get; }
        public bool CanGoBack { get; }
        public bool CanReload { get; }
        public bool IsLoading { get; }
    }

    public class LoadErrorEventArgs : EventArgs
    {
        public LoadErrorEventArgs(string failedUrl, CefErrorCode errorCode, string errorText)
        {
            FailedUrl = failedUrl;
            ErrorCode = errorCode;
            ErrorText = errorText;
        }

        public string FailedUrl { get; }
        public CefErrorCode ErrorCode { get; }
        public string ErrorText { get; }
    }

    public class FrameLoadStartEventArgs : EventArgs
    {
        public FrameLoadStartEventArgs(string url)
        {
            Url = url;
        }

        public string Url { get; }
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(string url, int httpStatusCode)
        {
            Url = url;
            HttpStatusCode = httpStatusCode;
        }

        public string Url { get; }
        public int HttpStatusCode { get; set; }
    }

    public class StatusMessageEventArgs : EventArgs
    {
        public StatusMessageEventArgs(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}

namespace CefSharp.Enums
{
    public enum TextInputMode
    {
        Default = 0,
        None = 1,
        Text = 2,
        Tel = 3,
        Url = 4,
        EMail = 5,
        Numeric = 6,
        Decimal = 7,
        Search = 8
    }
}

namespace CefSharp.Structs
{
    public struct Rect
    {
        public Rect(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public int X { get; }
        public int Y { get; }
        public int Width { get; }
        public int Height { get; }
    }
}

namespace CefSharp.Wpf
{
    public class PaintEventArgs : EventArgs
    {
        public PaintEventArgs(bool isPopup, CefSharp.Structs.Rect dirtyRect, IntPtr buffer, int width, int height)
        {
            IsPopup = isPopup;
            DirtyRect = dirtyRect;
            Buffer = buffer;
            Width = width;
            Height = height;
        }

        public bool IsPopup { get; }
        public CefSharp.Structs.Rect DirtyRect { get; }
        public IntPtr Buffer { get; }
        public int Width { get; }
        public int Height { get; }
        public bool Handled { get; set; }
    }

    public class VirtualKeyboardRequestedEventArgs : EventArgs
    {
        public VirtualKeyboardRequestedEventArgs(CefSharp.Enums.TextInputMode textInputMode)
        {
            TextInputMode = textInputMode;
        }

        public CefSharp.Enums.TextInputMode TextInputMode { get; }
    }
}

namespace CefSharp.Wpf.Internals
{
    using System.Collections.Generic;

    public static class DependencyChecker
    {
        /// <summary>The stand-in needs no engine files, so none is ever reported missing.</summary>
        public static List<string> CheckDependencies(bool checkOptional, bool packLoadingDisabled, string path, string resourcesDirPath, string browserSubProcessPath, string localePackFile)
        {
            return new List<string>();
        }
    }
}
