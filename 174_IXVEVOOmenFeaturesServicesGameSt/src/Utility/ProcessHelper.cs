using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace IXVEVO.Omen.Features.Services.GameStore.Common.Utility;
public static class ProcessHelper
{
    /// <summary>
    /// True while at least one process of that name (without ".exe") is running.
    /// </summary>
    public static bool IsProcessRunning(string processName)
    {
        return Process.GetProcessesByName(processName).Length > 0;
    }

    /// <summary>
    /// Kills every process of that name, including the calling one when the name is its own.
    /// </summary>
    public static void TerminateProcess(string processName)
    {
        foreach (var process in Process.GetProcessesByName(processName))
        {
            process.Kill();
        }
    }
    /// <summary>
    /// Relation asked of GetWindow (Win32 GW_* values).
    /// </summary>
    public enum GetWindowCmd : uint
    {
        GW_HWNDFIRST = 0,
        GW_HWNDLAST = 1,
        GW_HWNDNEXT = 2,
        GW_HWNDPREV = 3,
        GW_OWNER = 4,
        GW_CHILD = 5
    }

    private const int SW_RESTORE = 9;

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

    [DllImport("user32.dll")]
    public static extern IntPtr GetDesktopWindow();

    [DllImport("user32.dll")]
    public static extern IntPtr GetWindow(IntPtr hWnd, GetWindowCmd uCmd);

    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool IsWindowVisible(IntPtr hWnd);

    [DllImport("user32.dll")]
    public static extern IntPtr GetForegroundWindow();

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    private static extern int GetWindowTextLength(IntPtr hWnd);

    [DllImport("user32.dll")]
    private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool SetForegroundWindow(IntPtr hWnd);

    /// <summary>
    /// Title of the window, or an empty string when it has none.
    /// </summary>
    public static string GetWindowText(IntPtr hWnd)
    {
        var text = new StringBuilder(GetWindowTextLength(hWnd) + 1);
        GetWindowText(hWnd, text, text.Capacity);
        return text.ToString();
    }

    /// <summary>
    /// The process that owns the window.
    /// </summary>
    public static Process GetProcessByWindowHandle(IntPtr hWnd)
    {
        GetWindowThreadProcessId(hWnd, out uint processId);
        return Process.GetProcessById((int)processId);
    }

    /// <summary>
    /// Restores the window if minimised and brings it to the front.
    /// </summary>
    public static void ActivateWindow(IntPtr hWnd)
    {
        ShowWindow(hWnd, SW_RESTORE);
        SetForegroundWindow(hWnd);
    }
}
