/*
 * Runs an overlay's main window. It loads widget plugins from a folder and keeps only the "System"
 * category. It restores the saved config and per-widget states through FileHandler, places the
 * window, and starts a named-pipe server whose messages show, hide or close the overlay. Showing
 * goes through ShowAllWindows, which opens the selector and its background window and activates
 * widgets. Hiding goes through HideAllWindows, which undoes both. An active-window hook is
 * registered while the overlay is open, and it is ignored for one second after each registration.
 * The config, widget states, pipes, background window and launch-delay flag are static, so all
 * instances share them. Window must be assigned before LoadedCommand runs WindowLoaded, which also
 * creates the FileHandler that every later save uses.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Shell;
using System.Timers;
using System.Threading;

using log4net;
using log4net.Config;
using Newtonsoft.Json;

using Prism.Events;
using Prism.Commands;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Regions;

using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.PipeUtility;
using System.Windows.Input;
using Microsoft.Win32;

namespace OMENOverlay.ViewModels
{
    public class MainWindowViewModel : BindableBase
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IContainerExtension _container;
        private readonly IRegionManager _regionManager;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Set to false each time the hook is registered and to true only when launchDelayTimer
        /// fires one second later. Until then, WindowHook_ActiveWindowChanged ignores focus
        /// changes, so they cannot hide the overlay.
        /// </summary>
        private static bool launchDelayFinished = false;
        /// <summary>
        /// Times how long the selector stays open. ShowSelectorWindow starts it, and
        /// HideSelectorWindow stops it and sends the elapsed seconds as "ScreenTime".
        /// </summary>
        private static Stopwatch watchGA = null;

        private Window _window = null;
        /// <summary>
        /// Must be set before WindowLoaded, SystemEvents_DisplaySettingsChanged or any show/hide
        /// call runs. Those read its size and position and take its native handle.
        /// </summary>
        public Window Window
        {
            get
            {
                return _window;
            }
            set
            {
                _window = value;
            }
        }

        /// <summary>
        /// Static, so the pipes are shared across instances. The constructor creates each client
        /// only when it is still null, and WindowLoaded creates the server only once.
        /// </summary>
        private static PipeServer _pipeServer = null;
        private static PipeClient _pipeOverlayHelperClient = null;
        private static PipeClient _pipeOverlaySelector_GA = null;

        /// <summary>
        /// Public flags read by the show/hide logic. This class sets only _selectorWindowLaunched;
        /// the other three are only read here.
        /// </summary>
        public bool _selectorWindowLaunched = false;
        public bool _settingWindowLaunched = false;
        public bool _mouseEnter = false;
        public bool _mouseEnterTitleBar = false;

        /// <summary>
        /// Every plugin found in the plugin folder. Only the System subset below is initialised,
        /// published and shown.
        /// </summary>
        private ObservableCollection<OMENOverlayLib.Models.OverlayWidget> _plugins;
        public ObservableCollection<OMENOverlayLib.Models.OverlayWidget> Plugins
        {
            get { return _plugins; }
        }

        /// <summary>
        /// Filtered copy taken once in the constructor, so later changes to _plugins do not reach
        /// it.
        /// </summary>
        private ObservableCollection<OMENOverlayLib.Models.OverlayWidget> _plugins_System;
        public ObservableCollection<OMENOverlayLib.Models.OverlayWidget> Plugins_System
        {
            get { return _plugins_System; }
        }

        /// <summary>
        /// IDs of widgets whose saved state is launched but not locked. WindowLoaded does not show
        /// them. The next ShowSelectorWindow shows them once and then clears the list.
        /// </summary>
        private List<string> _plugins_DefaultLaunchedButNotLocked;

        private static Views.OverlayBG _bgWindow;

        public DelegateCommand LoadedCommand { get; private set; }

        private static readonly string OVERLAY_FOLDER = "Overlay";
        /// <summary>
        /// Creates the folder on any read where it does not exist yet, so callers always get an
        /// existing directory.
        /// </summary>
        private static string SHARED_OVERLAY_FOLDER
        {
            get
            {
                string appPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                string subPath = Path.Combine(appPath, "HP", OVERLAY_FOLDER);

                if (!Directory.Exists(subPath))
                {
                    Directory.CreateDirectory(subPath);
                }

                return subPath;
            }
        }

        private string _overlayHotkeyString = string.Empty;
        public string OverlayHotkeyString
        {
            get { return _overlayHotkeyString; }
            set
            {
                if (_overlayHotkeyString != value)
                {
                    SetProperty(ref _overlayHotkeyString, value);
                }
            }
        }

        /// <summary>
        /// Static and shared by every instance. Until WindowLoaded reads the files these hold a new
        /// Config and an empty list. A successful read replaces them wholesale.
        /// </summary>
        public static Utilities.FileHandler.Config _config = new Utilities.FileHandler.Config();
        public static List<Utilities.FileHandler.WidgetState> _widgetStates = new List<Utilities.FileHandler.WidgetState>();

        /// <summary>
        /// Debounces window moves. It is restarted on every LocationChanged, so the position is
        /// saved only after moves pause for 200 ms.
        /// </summary>
        private System.Timers.Timer locationChangeTimer = new System.Timers.Timer();
        private System.Timers.Timer launchDelayTimer = new System.Timers.Timer();
        public Utilities.ActiveWindow _windowHook;
        private Utilities.FileHandler _fh;

        private DelegateCommand<object> _checkedCommand;
        public DelegateCommand<object> CheckedCommand
        {
            get
            {
                return _checkedCommand ?? (_checkedCommand = new DelegateCommand<object>(CheckBoxCheck));
            }
        }

        private DelegateCommand<object> _windowCloseCommand;
        public DelegateCommand<object> WindowCloseCommand
        {
            get
            {
                return _windowCloseCommand ?? (_windowCloseCommand = new DelegateCommand<object>(WindowClose));
            }
        }

        /// <summary>
        /// Sets up pipes, plugins, timers and hooks only. No file is read and Window is not touched
        /// until WindowLoaded.
        /// </summary>
        public MainWindowViewModel(IEventAggregator eventAggregator, IContainerExtension container, IRegionManager regionManager)
        {
            _container = container;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;

            if (_pipeOverlayHelperClient == null)
            {
                // The session ID is appended to the pipe name, so each user session gets its own
                // pipe.
                _pipeOverlayHelperClient = new PipeClientV3("IXVEVO.Omen.OverlayHelper.DesktopApp" + Process.GetCurrentProcess().SessionId);
            }

            if (_pipeOverlaySelector_GA == null)
            {
                _pipeOverlaySelector_GA = new PipeClientV3("IXVEVO.Omen.Overlay.BG.GA" + Process.GetCurrentProcess().SessionId);
            }

            OMENOverlayLib.Models.OverlayWindowManager.Instance.OverlayWindowClosed += OnOverlayWindowClosedEvent;

            // Plugins are looked up under the entry assembly's directory, not the working
            // directory.
            string pluginFolder = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "Overlay\\Plugins");

            _plugins_DefaultLaunchedButNotLocked = new List<string>();

            _plugins = new ObservableCollection<OMENOverlayLib.Models.OverlayWidget>(OMENOverlayLib.Models.OverlayWidgetPluginManager.LoadPlugins(pluginFolder));

            _plugins_System = new ObservableCollection<OMENOverlayLib.Models.OverlayWidget>(_plugins.Where(x => x.Category == "System"));

            locationChangeTimer.Interval = 200;
            locationChangeTimer.Elapsed += LocationChangeTimer_Elapsed;
            // One-shot timer: AutoReset is false, so it fires once, 1000 ms after each Start.
            launchDelayTimer.AutoReset = false;
            launchDelayTimer.Interval = 1000;
            launchDelayTimer.Elapsed += LaunchDelayTimer_Elapsed;
            watchGA = new Stopwatch();

            _windowHook = new Utilities.ActiveWindow();
            _windowHook.ActiveWindowChanged += WindowHook_ActiveWindowChanged;

            LoadedCommand = new DelegateCommand(WindowLoaded);

            // SystemEvents is static, so this subscription keeps the view model reachable for as
            // long as it stays attached.
            SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
        }

        /// <summary>
        /// Hides everything when focus moves to a window whose title lacks "[Overlay]". This
        /// happens only after the launch delay, while the selector is shown and the setting window
        /// is not. The hide is marshalled onto the dispatcher because it touches WPF windows.
        /// </summary>
        private void WindowHook_ActiveWindowChanged(object sender, string windowHeader, IntPtr hwnd)
        {
            _log.Info(string.Format("_windowHook_ActiveWindowChanged: {0} , {1} , launchDelayFinished={2}", windowHeader, hwnd, launchDelayFinished));

            if (!windowHeader.Contains("[Overlay]") && launchDelayFinished)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                     if (_selectorWindowLaunched == true && _settingWindowLaunched == false)
                     {
                          HideAllWindows();
                     }
                 }));
            }
        }

        /// <summary>
        /// The order matters. Config and position come first, then widget states, plugin
        /// initialisation, publishing, deactivation and the pipe server. LocationChanged is
        /// subscribed last, so setting Left/Top here does not start the save timer.
        /// </summary>
        private void WindowLoaded()
        {
            _fh = new Utilities.FileHandler();

            // The async read runs on the thread pool with ConfigureAwait(false) and is then waited
            // on. The continuation therefore never needs the blocked UI thread, and the caller
            // gets the result synchronously.
            var config_task = Task.Run(async () => { return await _fh.ReadConfigFile().ConfigureAwait(false); });
            config_task.Wait();

            // Only the first entry is used. An empty result keeps the current _config.
            if (config_task.Result.Count > 0)
            {
                _config = config_task.Result[0];
            }

            // Hotkey 4 is mapped to 0. UpdateHotkeyString only knows 0 to 3 and leaves the text
            // unchanged for any other value.
            if (_config.Hotkey == 4) { _config.Hotkey = 0; }

            // A saved (0,0) counts as unset. Example: on one 1920-wide screen, PositionX 1700 with
            // a 400-wide window gives 2100 > 1920, so the default position is used instead.
            if ((_config.PositionX == 0 && _config.PositionY == 0) ||
                (IsOutOfScreen(_config.PositionX, _config.PositionY, Window.ActualWidth, Window.ActualHeight)))
            {
                _config.PositionX = Utilities.DefaultValues._defaultConfig[0].PositionX;
                _config.PositionY = Utilities.DefaultValues._defaultConfig[0].PositionY;
            }
            Window.Left = _config.PositionX;
            Window.Top = _config.PositionY;

            bool saveNewWidgetState = false;

            var widgetState_task = Task.Run(async () => { return await _fh.ReadWidgetStateFile().ConfigureAwait(false); });
            widgetState_task.Wait();

            // An empty file result keeps the existing list, so missing entries are filled from
            // defaults below.
            if (widgetState_task.Result.Count > 0)
            {
                _widgetStates = widgetState_task.Result;
            }

            // For each System widget, the saved state is used if its ID exists. Otherwise the
            // default state is appended to _widgetStates and a save is flagged.
            foreach (var plugins_system in _plugins_System)
            {
                Utilities.FileHandler.WidgetState defaultState = Utilities.DefaultValues._defaultWidgetState.FirstOrDefault(x => x.ID == plugins_system.ID);

                Utilities.FileHandler.WidgetState state = defaultState;
                if (_widgetStates.Exists(x => x.ID == plugins_system.ID))
                {
                    state = _widgetStates.FirstOrDefault(x => x.ID == plugins_system.ID);
                }
                else
                {
                    _widgetStates.Add(state);
                    saveNewWidgetState = true;
                }

                // The plugin receives both its saved position and its default position.
                plugins_system.Plugin.Initial(state.Locked, state.PositionX, state.PositionY, defaultState.PositionX, defaultState.PositionY);

                // Launched and locked widgets are shown now. Launched but unlocked widgets wait
                // for the first ShowSelectorWindow call.
                if (state.Launched)
                {
                    if (state.Locked)
                    {
                        plugins_system.IsShown = true;
                        // Launched is already true here, so CheckBoxCheck shows the widget and
                        // sends its pipe messages but does not save.
                        CheckBoxCheck(plugins_system);
                    }
                    else
                    {
                        _plugins_DefaultLaunchedButNotLocked.Add(plugins_system.ID);
                    }
                }

                // Menu clicks on the widget go through CheckedCommand, which runs CheckBoxCheck
                // with the widget as its argument.
                plugins_system.MenuObjCommand = CheckedCommand;
                plugins_system.LockChanged += new OMENOverlayLib.Models.OverlayWidget.LockChangedHandler(LockChangedHandler); ;
                plugins_system.LocationChanged += new OMENOverlayLib.Models.OverlayWidget.LocationChangedHandler(LocationChangedHandler);
            }

            OverlayWidgetEvent.Instance.Publish(Plugins_System);

            // Runs after the locked widgets are shown, so they start deactivated until
            // ShowAllWindows activates them.
            OMENOverlayLib.Models.OverlayWindowManager.Instance.DeactiveAllWidgets();

            // Saved once after the loop rather than once per added state. The save is
            // fire-and-forget.
            if (saveNewWidgetState)
            {
                Task.Run(async () => { await _fh.SaveWidgetStateFile(_widgetStates).ConfigureAwait(false); });
            }

            UpdateTransparencyAndColor();
            UpdateHotkeyString();

            // The server receives messages through ReceiveMsg.
            if (_pipeServer == null)
            {
                _log.Info(string.Format("PipeServerV3={0}", Process.GetCurrentProcess().SessionId));
                _pipeServer = new PipeServerV3("IXVEVO.Omen.Overlay.UI" + Process.GetCurrentProcess().SessionId, ReceiveMsg, false, null, 3);
                _pipeServer.StartServer();
            }

            Window.LocationChanged += new EventHandler(Window_LocationChanged);
        }

        /// <summary>
        /// Each move stops and restarts the 200 ms timer, so only the last move in a burst triggers
        /// LocationChangeTimer_Elapsed.
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            locationChangeTimer.Stop();
            locationChangeTimer.Start();
        }

        /// <summary>
        /// Re-checks the stored position, not the window's current one, against the new virtual
        /// screen. It falls back to the default position if that position no longer fits.
        /// </summary>
        public void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            if (IsOutOfScreen(_config.PositionX, _config.PositionY, Window.ActualWidth, Window.ActualHeight))
            {
                _config.PositionX = Utilities.DefaultValues._defaultConfig[0].PositionX;
                _config.PositionY = Utilities.DefaultValues._defaultConfig[0].PositionY;
            }
            Window.Left = _config.PositionX;
            Window.Top = _config.PositionY;
        }
        /// <summary>
        /// True if any edge of the rectangle leaves the virtual screen, which spans all monitors.
        /// Example: with VirtualScreenLeft -1920 and width 3840, left -100 and width 400 give 300 ≤
        /// 1920, so the rectangle is on screen.
        /// </summary>
        private bool IsOutOfScreen(double left, double top, double width, double height)
        {
            bool result = false;
            if (left < SystemParameters.VirtualScreenLeft ||
                left + width > SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth ||
                top < SystemParameters.VirtualScreenTop ||
                top + height > SystemParameters.VirtualScreenTop + SystemParameters.VirtualScreenHeight)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Runs on a timer thread, so Window is read through Dispatcher.Invoke. The save starts
        /// only after Invoke returns, so it writes the new values.
        /// </summary>
        private void LocationChangeTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            locationChangeTimer.Stop();

            System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                _config.PositionX = Window.Left;
                _config.PositionY = Window.Top;
            }));

            Task.Run(async () => { await _fh.SaveConfigFile(_config).ConfigureAwait(false); });
        }

        /// <summary>
        /// Ends the one-second grace period that RegisterForMouseHook(true) started.
        /// </summary>
        private void LaunchDelayTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            launchDelayTimer.Stop();
            launchDelayFinished = true;
        }

        /// <summary>
        /// Ignores any argument that is not an OverlayWidget. It shows or closes the widget
        /// according to IsShown, then makes the saved Launched flag match IsShown. It writes the
        /// file only when that flag actually changes.
        /// </summary>
        private void CheckBoxCheck(object obj)
        {
            OMENOverlayLib.Models.OverlayWidget ov = obj as OMENOverlayLib.Models.OverlayWidget;

            if (ov != null)
            {
                if (ov.IsShown == true)
                {
                    var state = _widgetStates.FirstOrDefault(x => x.ID == ov.ID);

                    // Maps the 0–100 config transparency onto 0.1–1.0. For example, 0 gives 0.1,
                    // 50 gives 0.55 and 100 gives 1.0.
                    OMENOverlayLib.Models.OverlayWindowManager.Instance.ShowWidget(ov, (_config.BackgroundTransparency * 0.9 + 10) / 100,
                                                                (_config.TextTransparency * 0.9 + 10) / 100,
                                                                _config.TextColor_R, _config.TextColor_G, _config.TextColor_B, state.Locked);

                    // Sends two fire-and-forget messages, FuncType 1 carrying OverlayGAArgs and
                    // FuncType 2 carrying the widget ID. Both are sent only if that pipe's server
                    // currently exists.
                    if (_pipeOverlaySelector_GA?.IsServerExist() == true)
                    {
                        Task.Run(async () => {
                            OverlayGAArgs gaArgs = new OverlayGAArgs("OverlayWidgetClicked", ov.ID);
                            PerseusRevMsg revMsg = new PerseusRevMsg() { FuncType = 1, SendParameter = gaArgs };
                            await _pipeOverlaySelector_GA.SendMsgAsync(revMsg).ConfigureAwait(false);
                        }).ConfigureAwait(false);

                        Task.Run(async () => {
                            PerseusRevMsg revMsg = new PerseusRevMsg() { FuncType = 2, SendParameter = ov.ID };
                            await _pipeOverlaySelector_GA.SendMsgAsync(revMsg).ConfigureAwait(false);
                        }).ConfigureAwait(false);
                    }
                }
                else
                {
                    OMENOverlayLib.Models.OverlayWindowManager.Instance.CloseWidget(ov);
                }

                if (_widgetStates.Exists(x => x.ID == ov.ID) && _widgetStates.FirstOrDefault(x => x.ID == ov.ID).Launched != ov.IsShown)
                {
                    _widgetStates.FirstOrDefault(x => x.ID == ov.ID).Launched = ov.IsShown;
                    Task.Run(async () => { await _fh.SaveWidgetStateFile(_widgetStates).ConfigureAwait(false); });
                }
            }
        }

        /// <summary>
        /// Runs the check and update on the dispatcher, so changes to _widgetStates from this
        /// handler happen on the UI thread. It saves only when the locked value changes.
        /// </summary>
        private void LockChangedHandler(string id, bool locked)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                if (_widgetStates.Exists(x => x.ID == id) && _widgetStates.FirstOrDefault(x => x.ID == id).Locked != locked)
                {
                    _widgetStates.FirstOrDefault(x => x.ID == id).Locked = locked;
                    Task.Run(async () => { await _fh.SaveWidgetStateFile(_widgetStates).ConfigureAwait(false); });
                }
            }));
        }

        /// <summary>
        /// Updates and saves the stored position only when x or y differs. It forwards the location
        /// to the plugin on every call, even when nothing changed.
        /// </summary>
        private void LocationChangedHandler(string id, double x, double y)
        {
            if (_widgetStates.Exists(z => z.ID == id))
            {
                if (_widgetStates.FirstOrDefault(z => z.ID == id).PositionX != x ||
                    _widgetStates.FirstOrDefault(z => z.ID == id).PositionY != y)
                {
                    _widgetStates.FirstOrDefault(z => z.ID == id).PositionX = x;
                    _widgetStates.FirstOrDefault(z => z.ID == id).PositionY = y;
                    Task.Run(async () => { await _fh.SaveWidgetStateFile(_widgetStates).ConfigureAwait(false); });
                }
            }

            Plugins_System.FirstOrDefault(a => a.ID == id).Plugin.UpdateLocation(x, y);
        }

        /// <summary>
        /// Uses the same condition as the active-window hook: it hides only while the selector is
        /// shown and the setting window is not.
        /// </summary>
        private void WindowClose(object obj)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                 if (_selectorWindowLaunched == true && _settingWindowLaunched == false)
                 {
                    HideAllWindows();
                 }
             }));
        }

        /// <summary>
        /// Disposes only the pipe server. The two clients are left as they are.
        /// </summary>
        public void WindowDisposed()
        {
            if (_pipeServer != null)
            {
                _pipeServer.Dispose();
            }
        }

        /// <summary>
        /// Callback given to the pipe server. It branches on FuncType and marshals all window work
        /// to the dispatcher. For FuncType 1, the text "OGH UI" or "LaunchSelectorFromWidget" opens
        /// everything. Text equal to the hotkey number toggles, for example "2" when Hotkey is 2.
        /// </summary>
        private void ReceiveMsg(object obj)
        {
            PerseusRevMsg receiveMsg = (PerseusRevMsg)obj;            
            if (receiveMsg.FuncType == 1)
            {
                string cmd = receiveMsg.SendParameter.ToString();
                _log.Info("ReceiveMsg - launch event - " + cmd);

                if ((cmd == "OGH UI") || (cmd == "LaunchSelectorFromWidget"))
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                    {
                        ShowAllWindows();
                    }));
                }
                else if (cmd == _config.Hotkey.ToString())
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                    {
                        HitHotkey();
                    }));
                }
            }
            else if (receiveMsg.FuncType == 2)
            {
                // The mouse event arrives as JSON. A click hides everything unless the setting
                // window is open, the pointer is over the window or title bar, or the click falls
                // inside a widget.
                Utilities.NewMouseMessageEventArgs mouse = JsonConvert.DeserializeObject<Utilities.NewMouseMessageEventArgs>(receiveMsg.SendParameter.ToString());

                System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                    if (_settingWindowLaunched == true)
                    {
                        return;
                    }

                    if (_mouseEnter == true || _mouseEnterTitleBar == true)
                    {
                        return;
                    }

                    if (OMENOverlayLib.Models.OverlayWindowManager.Instance.IsClickInWidget(mouse.Position.x, mouse.Position.y))
                    {
                        _log.Info("ReceiveMsg - Mouse click event - Click in Overlay Widgets");
                        return;
                    }

                    _log.Info("ReceiveMsg - Mouse click event - NOT click in Overlay Widgets");
                    HideAllWindows();
                }));
            }
            else if (receiveMsg.FuncType == 4)
            {
                _log.Info("ReceiveMsg - Mouse click event (selector BG window)");

                System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                    if (_selectorWindowLaunched == true && _settingWindowLaunched == false)
                    {
                        HideAllWindows();
                    }
                }));
            }

            // This starts a separate if-chain, but FuncType holds one value, so at most one branch
            // across both chains runs. "Unlock" re-registers the hook, which also restarts the
            // one-second delay.
            if (receiveMsg.FuncType == 5)
            {
                if (receiveMsg.SendParameter.ToString() == "Unlock")
                {
                    RegisterForMouseHook(true);
                }
            }
            else if (receiveMsg.FuncType == 999)
            {
                if (receiveMsg.SendParameter.ToString() == "Terminate")
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                    {
                        Window.Close();
                    }));
                }
            }
        }

        /// <summary>
        /// Hides everything unless the setting window is open.
        /// </summary>
        private void OnAppDeactived(object sender, EventArgs e)
        {
            _log.Info("OnAppDeactived");

            if (_settingWindowLaunched == false)
            {
                HideAllWindows();
            }
        }

        /// <summary>
        /// Unregisters the hook once the selector is hidden and no widget is active any more.
        /// </summary>
        private void OnOverlayWindowClosedEvent(OMENOverlayLib.Models.OverlayWidget plugin, Window window)
        {
            _log.Info("Receive closed event: " + plugin.ID);

            if (_selectorWindowLaunched == false && OMENOverlayLib.Models.OverlayWindowManager.Instance.IsActived == false)
            {
                RegisterForMouseHook(false);
            }
        }

        /// <summary>
        /// On register, the flag is cleared before the hook starts and the timer starts after it,
        /// so events in the first second are ignored. Unregistering does not stop the timer.
        /// </summary>
        private void RegisterForMouseHook(bool register)
        {
            if (register == true)
            {
                launchDelayFinished = false;
                _windowHook.Register();
                launchDelayTimer.Start();
            }
            else
            {
                _windowHook.UnRegister();
            }
        }

        /// <summary>
        /// The first block runs only when the selector is closed. It replaces the background
        /// window, shows both windows topmost without activating them, sends
        /// "OverlaySelectorOpened", starts the timer, registers the hook and sets the flag. The
        /// deferred-widget block runs on every call, but its list is emptied after the first pass.
        /// </summary>
        private void ShowSelectorWindow()
        {
            // Selector
            if (_selectorWindowLaunched == false)
            {
                if (_bgWindow != null)
                {
                    _bgWindow.Close();
                }

                _bgWindow = new Views.OverlayBG();
                _bgWindow.Show();
                Window win = Window.GetWindow(_bgWindow);
                // The native handle is taken after Show, when the window has one.
                Utilities.WindowHelper.ShowInactiveTopmostNoresize(new WindowInteropHelper(_bgWindow).Handle);

                Utilities.WindowHelper.ShowInactiveTopmost(new WindowInteropHelper(Window).Handle);

                if (_pipeOverlaySelector_GA?.IsServerExist() == true)
                {
                    Task.Run(async () => {
                        OverlayGAArgs gaArgs = new OverlayGAArgs("OverlaySelectorOpened", string.Empty);
                        PerseusRevMsg revMsg = new PerseusRevMsg() { FuncType = 1, SendParameter = gaArgs };
                        await _pipeOverlaySelector_GA.SendMsgAsync(revMsg).ConfigureAwait(false);
                    }).ConfigureAwait(false);
                }
                watchGA.Start();

                RegisterForMouseHook(true);
                _selectorWindowLaunched = true;
            }

            // Default-launched widgets, not-locked
            if (_plugins_DefaultLaunchedButNotLocked.Count > 0)
            {
                foreach (string id in _plugins_DefaultLaunchedButNotLocked)
                {
                    // Falls back to a new WidgetState when no saved state has this ID.
                    Utilities.FileHandler.WidgetState state = new Utilities.FileHandler.WidgetState();
                    if (_widgetStates.Exists(x => x.ID == id))
                    {
                        state = _widgetStates.FirstOrDefault(x => x.ID == id);
                    }

                    foreach (var ap in Plugins_System)
                    {
                        if (ap.ID == id)
                        {
                            ap.IsShown = true;
                            OMENOverlayLib.Models.OverlayWindowManager.Instance.ShowWidget(ap, (_config.BackgroundTransparency * 0.9 + 10) / 100,
                                                                        (_config.TextTransparency * 0.9 + 10) / 100,
                                                                        _config.TextColor_R, _config.TextColor_G, _config.TextColor_B, state.Locked);
                            break;
                        }
                    }
                }
                // Transparency and colour are reapplied to all widgets after the deferred ones are
                // shown.
                UpdateTransparencyAndColor();
                _plugins_DefaultLaunchedButNotLocked.Clear();
            }
        }

        /// <summary>
        /// Does nothing unless the selector is open. It reports screen time, closes the background
        /// window, hides the main window by handle and clears the flag. It drops the hook only if
        /// no widget is still active.
        /// </summary>
        private void HideSelectorWindow()
        {
            if (_selectorWindowLaunched == true)
            {
                _log.Info("HideSelectorWindow");

                if (watchGA.IsRunning == true)
                {
                    watchGA.Stop();

                    if (_pipeOverlaySelector_GA?.IsServerExist() == true)
                    {
                        Task.Run(async () => {
                            // Convert.ToInt64 rounds to the nearest whole second, with halves
                            // going to the even number: 12.6 becomes 13 and 2.5 becomes 2.
                            OverlayGAArgs gaArgs = new OverlayGAArgs("ScreenTime", Convert.ToInt64(watchGA.Elapsed.TotalSeconds).ToString());
                            PerseusRevMsg revMsg = new PerseusRevMsg() { FuncType = 1, SendParameter = gaArgs };
                            await _pipeOverlaySelector_GA.SendMsgAsync(revMsg).ConfigureAwait(false);
                        }).ConfigureAwait(false);
                    }
                }

                // Selector
                if (_bgWindow != null)
                {
                    _bgWindow.Close();
                    _bgWindow = null;
                    _log.Info("HideSelectorWindow - Hide BG");
                }

                Utilities.WindowHelper.HideWindow(new WindowInteropHelper(Window).Handle);

                _selectorWindowLaunched = false;

                // Widgets
                if (OMENOverlayLib.Models.OverlayWindowManager.Instance.IsActived == false)
                {
                    RegisterForMouseHook(false);
                }
            }
        }

        /// <summary>
        /// Unlike HideSelectorWindow, this always unregisters the hook, after deactivating any
        /// active widgets.
        /// </summary>
        private void HideAllWindows()
        {
            HideSelectorWindow();

            // Widgets
            _log.Info(string.Format("HideAllWindows : {0}", OMENOverlayLib.Models.OverlayWindowManager.Instance.IsActived));
            if (OMENOverlayLib.Models.OverlayWindowManager.Instance.IsActived == true)
            {
                OMENOverlayLib.Models.OverlayWindowManager.Instance.DeactiveAllWidgets();
            }
            RegisterForMouseHook(false);
        }

        /// <summary>
        /// Opens the selector, which also shows any deferred widgets, and then activates every
        /// widget.
        /// </summary>
        private void ShowAllWindows()
        {
            // Selector
            ShowSelectorWindow();

            // Widgets
            _log.Info("Show all windows");
            OMENOverlayLib.Models.OverlayWindowManager.Instance.ActiveAllWidgets();
        }

        private async void OnConfigFileChanged(System.Object source, FileSystemEventArgs e)
        {
            await Task.Delay(1);
        }

        /// <summary>
        /// Acts as a toggle. While the selector is open and the setting window is also open, the
        /// hotkey does nothing.
        /// </summary>
        private void HitHotkey()
        {
            _log.Info("HitHotkey");
            if (_selectorWindowLaunched == false)
            {
                ShowAllWindows();
            }
            else if (_selectorWindowLaunched == true && _settingWindowLaunched == false)
            {
                HideAllWindows();
            }
        }

        /// <summary>
        /// Re-reads the config file, blocking the caller, and reapplies the visuals and hotkey
        /// text. An empty read keeps the current config.
        /// </summary>
        public void UpdateConfig()
        {
            var config_task = Task.Run(async () => { return await _fh.ReadConfigFile().ConfigureAwait(false); });
            config_task.Wait();

            if (config_task.Result.Count > 0)
            {
                _config = config_task.Result[0];
            }

            UpdateTransparencyAndColor();
            UpdateHotkeyString();
        }

        /// <summary>
        /// Replaces the shared config with the given instance without writing it to file.
        /// </summary>
        public void UpdateConfig(Utilities.FileHandler.Config config)
        {
            _config = config;

            UpdateTransparencyAndColor();
            UpdateHotkeyString();
        }

        /// <summary>
        /// Returns the shared instance itself, so changes the caller makes act on _config.
        /// </summary>
        public Utilities.FileHandler.Config GetConfig()
        {
            return _config;
        }

        /// <summary>
        /// Uses the same 0–100 to 0.1–1.0 mapping as ShowWidget.
        /// </summary>
        public void UpdateTransparencyAndColor()
        {
            OMENOverlayLib.Models.OverlayWindowManager.Instance.UpdateTransparencyAndColor((_config.BackgroundTransparency * 0.9 + 10) / 100,
                                                                            (_config.TextTransparency * 0.9 + 10) / 100,
                                                                            _config.TextColor_R, _config.TextColor_G, _config.TextColor_B);
        }

        /// <summary>
        /// Maps Hotkey 0 to 3 onto the four resource texts. For any other value it returns early
        /// and OverlayHotkeyString keeps its old text.
        /// </summary>
        public void UpdateHotkeyString()
        {
            string key = string.Empty;
            switch (_config.Hotkey)
            {
                case 0: key = Properties.Resources.Text_Hotkey_1; break;
                case 1: key = Properties.Resources.Text_Hotkey_2; break;
                case 2: key = Properties.Resources.Text_Hotkey_3; break;
                case 3: key = Properties.Resources.Text_Hotkey_4; break;
                default: return;
            }

            OverlayHotkeyString = Properties.Resources.Text_Hotkey + " " + key;
        }

        public void SettingClosed()
        {
        }

        public void SettingLaunchd()
        {
        }
        public void ResetAutoHide()
        {
        }

        /// <summary>
        /// Starts the launcher with the logger, then hides the overlay and drops the hook.
        /// </summary>
        public void LaunchOGH()
        {
            Utilities.Launcher.LaunchOGHUwp(_log);
            HideAllWindows();
        }
    }
}
