/*
 * Keeps one process-wide registry of overlay widget windows, keyed by widget ID, and controls
 * their visibility. Callers open and close windows through ShowWidget and CloseWidget, and a
 * window's Closed event removes it from the registry and is re-raised as OverlayWindowClosed.
 * Session lock and unlock, modern-standby suspend and resume, and foreground-window changes feed
 * two static flags. While either flag is set every window is hidden, and once both clear only
 * locked (pinned) windows are shown again. Visibility changes go through window handles, so hidden
 * windows stay registered.
 */
using IXVEVO.Omen.Core.Common.PipeUtility;
using Microsoft.Win32;
using OMENOverlayLib.Utilities;
using OMENOverlayLib.Views;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using static OMENOverlayLib.Utilities.ModernStandbyEvent;

namespace OMENOverlayLib.Models
{
    public class OverlayWindowManager
    {
        public delegate void OverlayWindowClosedHandler(OverlayWidget plugin, Window window);
        public event OverlayWindowClosedHandler OverlayWindowClosed;

        /// <summary>
        /// Keyed by OverlayWidget.ID, so at most one window exists per widget.
        /// </summary>
        private Dictionary<string, OverlayWindowV2> _widgets;
        private static OverlayWindowManager _instance;

        private PipeClient _pipeOverlaySelector_GA;
        public ActiveWindow _windowHook;
        /// <summary>
        /// These flags are static and shared by all handlers; pinned windows are re-shown only
        /// while both are false.
        /// </summary>
        private static bool _isWinOSLocked = false;
        private static bool _isWinOSSleeped = false;

        /// <summary>
        /// This constructor is private and reached only through Instance, so the system event
        /// handlers are attached once, for the life of the single instance.
        /// </summary>
        OverlayWindowManager()
        {
            _widgets = new Dictionary<string, OverlayWindowV2>();

            if (_pipeOverlaySelector_GA == null)
                _pipeOverlaySelector_GA = new PipeClientV3("IXVEVO.Omen.Overlay.BG.GA" + Process.GetCurrentProcess().SessionId, null, false);

            SystemEvents.SessionSwitch += new SessionSwitchEventHandler(SystemEvents_SessionSwitch);

            _windowHook = new ActiveWindow();
            _windowHook.ActiveWindowChanged += WindowHook_ActiveWindowChanged;
            _windowHook.Register();

            var instance = ModernStandbyEvent.Instance;
            instance.PowerModeChanged += ModernStandbyEvent_PowerModeChanged;
        }

        /// <summary>
        /// Creates the instance lazily on first access; later reads return the same object.
        /// </summary>
        public static OverlayWindowManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new OverlayWindowManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// True when any registered window's widget has IsActive set; an empty registry gives
        /// false.
        /// </summary>
        public bool IsActived
        {
            get
            {
                foreach (KeyValuePair<string, OverlayWindowV2> widget in _widgets)
                {
                    if (widget.Value.Plugin.IsActive == true)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        private static string _logPath = string.Empty;
        /// <summary>
        /// Appends one line holding the long date, the short time and the message. The path is
        /// built once, and any exception, such as a missing folder, is swallowed so logging never
        /// fails its caller.
        /// </summary>
        public static void Log(string logMessage)
        {
            try
            {
                if (string.IsNullOrEmpty(_logPath))
                {
                    _logPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"OGH\OverlayWindowManager.log");
                }

                using (StreamWriter w = File.AppendText(_logPath))
                {
                    w.WriteLine("{0} {1}, {2}", DateTime.Now.ToLongDateString(), DateTime.Now.ToShortTimeString(), logMessage);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Both cases reach HandleLockOrSleep on the UI dispatcher because it touches WPF windows;
        /// any other power mode value is ignored.
        /// </summary>
        private void ModernStandbyEvent_PowerModeChanged(object sender, ModernStandbyEventHandler e)
        {
            switch (e)
            {
                case ModernStandbyEventHandler.S0Suspend:
                    {
                        // Go to sleep / Hibernate by pushing the power button, invoking this Win32 API will not notify
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            // Dispatcher.Invoke blocks until the UI thread has set the flag and
                            // hidden the windows.
                            Log(@"S0Suspend");
                            _isWinOSSleeped = true;
                            HandleLockOrSleep();
                        }));
                        break;
                    }
                case ModernStandbyEventHandler.S0Resume:
                    {
                        // Will enter here multiple times (each time the device will be resumed from unattended sleep to standby periodically, triggered by platform, network, or user input, etc.)
                        // Should check logonui.exe to make sure we wait till the device logged in
                        Log(@"S0Resume");
                        // The wait runs on a thread-pool task, so the handler returns at once, and
                        // the sleep flag clears only when no logonui process remains. Example: if
                        // logonui is found on two checks and gone on the third, the flag clears
                        // after about ten seconds.
                        Task.Run(async () =>
                        {
                            while (Process.GetProcessesByName("logonui")?.Length > 0)
                            {
                                await Task.Delay(5000);
                            }
                            Log(@"S0Resume - logonui is no longer exist");
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                _isWinOSSleeped = false;
                                HandleLockOrSleep();
                                return;
                            }));
                        });
                        break;
                    }
            }
        }

        /// <summary>
        /// Only lock and unlock reasons change state; any other reason is logged and ignored.
        /// </summary>
        public void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            Log($@"SystemEvents_SessionSwitch: {e.Reason}");
            if (e.Reason == SessionSwitchReason.SessionLock)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    Log("SessionLock");
                    _isWinOSLocked = true;
                    HandleLockOrSleep();
                }));

            }
            else if (e.Reason == SessionSwitchReason.SessionUnlock)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    Log("SessionUnlock");
                    _isWinOSLocked = false;
                    HandleLockOrSleep();
                }));
            }
        }

        /// <summary>
        /// Example: after a lock and then a suspend, both flags are true. Unlocking clears only the
        /// lock flag, so windows stay hidden until resume clears the sleep flag too. The hide
        /// branch covers every window, locked or not.
        /// </summary>
        private void HandleLockOrSleep()
        {
            Log($@"HandleLockOrSleep() , _isWinOSLocked={_isWinOSLocked} , _isWinOSSleeped={_isWinOSSleeped}");
            if (_isWinOSLocked == true || _isWinOSSleeped == true)
            {
                foreach (KeyValuePair<string, OverlayWindowV2> widget in _widgets)
                {
                    WindowHelper.HideWindow(new WindowInteropHelper(widget.Value).Handle);
                }
            }
            else
            {
                ShowAllPinnedWidgets();
            }
        }

        // Alt + Enter HK and Capture window (FrameServer.exe) will pop up, thus make Overlay windows invisable
        private void WindowHook_ActiveWindowChanged(object sender, string windowHeader, IntPtr hwnd)
        {
            // A foreground title containing this text hides every window regardless of the flags,
            // and leaves the flags unchanged.
            if (windowHeader.Contains("Windows Default Lock Screen"))
            {
                // Press Win + L will cause OS locked (an UAP window will pop up)
                foreach (KeyValuePair<string, OverlayWindowV2> widget in _widgets)
                {
                    WindowHelper.HideWindow(new WindowInteropHelper(widget.Value).Handle);
                }
            }
            else if (windowHeader.Contains(@"[Overlay]") == false)
            {
                // A foreground title containing [Overlay] leaves visibility untouched; any other
                // title re-shows pinned windows unless a lock or sleep flag is set.
                if (_isWinOSLocked == false && _isWinOSSleeped == false)
                {
                    ShowAllPinnedWidgets();
                }
            }
        }

        /// <summary>
        /// Returns null with no side effects when widget is null or a window for its ID is already
        /// registered. Otherwise appearance and lock state are applied before the window is shown.
        /// The topmost call comes after Show because WindowInteropHelper.Handle is zero until the
        /// window has been shown. The window is registered last.
        /// </summary>
        public Window ShowWidget(OverlayWidget widget, double bgTrans, double txtTrans, int txT_R, int txT_G, int txT_B, bool defaultLocked)
        {
            Window ret = null;

            if (widget != null && !_widgets.ContainsKey(widget.ID))
            {
                OverlayWindowV2 window = new OverlayWindowV2(widget);
                // Hooking Closed here routes every later close through OnCloseWidgetEvent, which
                // removes the registry entry.
                window.Closed += OnCloseWidgetEvent;
                window.OnBackgroundTransparencyChanged(bgTrans);
                window.OnTextTransparencyChanged(txtTrans);
                window.OnTextColorChanged(txT_R, txT_G, txT_B);
                window.IsLocked = defaultLocked;
                window.Show();
                WindowHelper.ShowInactiveTopmost(new WindowInteropHelper(window).Handle);
                window.OnActivedEvent();
                _widgets.Add(widget.ID, window);

                ret = window;
            }

            return ret;
        }

        /// <summary>
        /// Closes a registered window only when its IsVisible is true, and OnCloseWidgetEvent
        /// removes the entry afterwards. A registered window that is not visible stays open and
        /// registered.
        /// </summary>
        public void CloseWidget(OverlayWidget widget)
        {
            if (widget == null)
                return;

            if (_widgets.ContainsKey(widget.ID) && _widgets[widget.ID].IsVisible)
                _widgets[widget.ID].Close();
        }

        /// <summary>
        /// Returns true as soon as one visible window reports IsMousenEnter; windows that are not
        /// visible are skipped.
        /// </summary>
        public bool IsClickInWidget(int x, int y)
        {
            bool ret = false;

            foreach (KeyValuePair<string, OverlayWindowV2> widget in _widgets)
            {
                if (widget.Value.IsVisible && widget.Value.IsMousenEnter())
                {
                    ret = true;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Checks registration only, so a window hidden by a lock, sleep or DeactiveAllWidgets
        /// still counts as shown.
        /// </summary>
        public bool IsWidgetShown(OverlayWidget widget)
        {
            return _widgets.ContainsKey(widget.ID);
        }

        /// <summary>
        /// Each window is notified before it is shown. Unlike the lock and sleep path, this shows
        /// every window, pinned or not, without checking the flags.
        /// </summary>
        public void ActiveAllWidgets()
        {
            // Notify widgets active event
            foreach (KeyValuePair<string, OverlayWindowV2> widget in _widgets)
            {
                widget.Value.OnActivedEvent();
            }

            ShowAllWidgets();
        }

        public void ShowAllWidgetsInactiveTopmost()
        {
            ShowAllWidgets();
        }

        /// <summary>
        /// Notifies every window, then hides only the unlocked ones, so pinned widgets stay on
        /// screen.
        /// </summary>
        public void DeactiveAllWidgets()
        {
            // Notify widgets deactive event
            foreach (KeyValuePair<string, OverlayWindowV2> widget in _widgets)
            {
                widget.Value.OnDeactivedEvent();
            }

            HideAllWigets();
        }

        /// <summary>
        /// Applies one appearance to every registered window; windows opened later take theirs from
        /// the arguments passed to ShowWidget.
        /// </summary>
        public void UpdateTransparencyAndColor(double bgTrans, double txtTrans, int txtColorR, int txtColorG, int txtColorB)
        {
            // Notify widgets change transparency
            foreach (KeyValuePair<string, OverlayWindowV2> widget in _widgets)
            {
                widget.Value.OnBackgroundTransparencyChanged(bgTrans);
                widget.Value.OnTextTransparencyChanged(txtTrans);
                widget.Value.OnTextColorChanged(txtColorR, txtColorG, txtColorB);
            }
        }

        /// <summary>
        /// Removes the entry under the widget's ID, then raises OverlayWindowClosed with the widget
        /// and the closed window. Senders of any other type are ignored.
        /// </summary>
        private void OnCloseWidgetEvent(object sender, EventArgs e)
        {
            OverlayWindowV2 window = sender as OverlayWindowV2;
            if (window == null)
            {
                return;
            }

            if (_widgets.ContainsKey(window.Plugin.ID))
            {
                _widgets.Remove(window.Plugin.ID);
            }

            OverlayWindowClosed?.Invoke(window.Plugin, window);
        }

        private void HideAllWigets()
        {
            foreach (KeyValuePair<string, OverlayWindowV2> widget in _widgets)
            {
                // Do not hide locked widget
                if (widget.Value.IsLocked == false)
                {
                    WindowHelper.HideWindow(new WindowInteropHelper(widget.Value).Handle);
                }
            }
        }

        private void ShowAllWidgets()
        {
            foreach (KeyValuePair<string, OverlayWindowV2> widget in _widgets)
            {
                WindowHelper.ShowInactiveTopmost(new WindowInteropHelper(widget.Value).Handle);
            }
        }

        private void ShowAllPinnedWidgets()
        {
            foreach (KeyValuePair<string, OverlayWindowV2> widget in _widgets)
            {
                // Only show locked widget
                if (widget.Value.IsLocked == true)
                {
                    WindowHelper.ShowInactiveTopmost(new WindowInteropHelper(widget.Value).Handle);
                }
            }
        }
    }
}
