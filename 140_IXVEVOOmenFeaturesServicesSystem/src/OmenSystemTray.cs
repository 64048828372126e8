/*
 * Runs a Windows Forms tray icon inside a WPF app. BuildSysTrayMenu creates the icon and its
 * single Open menu item on the WPF dispatcher. Later, pipe messages and a pub/sub event both rerun
 * the visibility update with the cached login state. Opening from the menu or a double click
 * launches the package's first app list entry and resets the icon. _sysTraySetupComplete stops the
 * menu from being built twice and gates icon changes made before setup.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using Windows.ApplicationModel;

namespace IXVEVO.Omen.Features.Services.SystemTray.Background;

public class OmenSystemTray
{
    private ToolStripMenuItem _menuItemOpen;

    /// <summary>
    /// Static, so every instance shares it and each build replaces it.
    /// </summary>
    internal static NotifyIcon _notifyIcon;

    /// <summary>
    /// Set only on the dispatcher thread, once the menu and handlers are wired.
    /// </summary>
    private bool _sysTraySetupComplete;

    private readonly IOCCCommonStore _oCCCommonStore;

    internal bool _isLoggedIn;

    public OmenSystemTray(IOCCCommonStore occCommonStore = null)
    {
        // Falls back to a new OCCCommonStore when no store is passed.
        _oCCCommonStore = occCommonStore ?? new OCCCommonStore();
        // The server starts here in the constructor, so a pipe message can call
        // UpdateNotifedSysTrayMenu before BuildSysTrayMenu has run.
        var systray = new PipeServer("IXVEVO.Omen.Background.SystemTray", UpdateNotifedSysTrayMenu, false, 3);
        systray.StartServer();
        OmenPubSubEventBase<SystemTrayUpdateEvent>.Instance.Subscribe(HandleSystemTrayUpdate);
    }

    internal virtual bool GetIsLoggedInFromStore() => _oCCCommonStore.IsUnifiedLoggedIn;

    private void HandleSystemTrayUpdate()
    {
        // The event carries no payload, so a placeholder object fills the pipe callback's
        // parameter.
        UpdateNotifedSysTrayMenu(new object());
    }

    private Icon GetDefaultTrayIcon()
    {
        return Properties.Resources.Omen;
    }

    private Icon GetNotifyTrayIcon()
    {
        return Properties.Resources.OmenNotify;
    }

    public async Task BuildSysTrayMenu()
    {
        try
        {
            // The icon and menu are created on the WPF UI thread. ConfigureAwait(false) lets the
            // code after the await resume on a pool thread.
            await System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
            {
                if (_sysTraySetupComplete)
                {
                    return;
                }
                this.LogInfo("BuildSysTrayMenu");
                // Created hidden; whether it is shown is decided after the build, from the login
                // state.
                _notifyIcon = new NotifyIcon
                {
                    Icon = GetDefaultTrayIcon(),
                    Text = Constants.APPLICATION_NAME,
                    Visible = false
                };
                var menuStrip = new ContextMenuStrip
                {
                    AutoClose = true
                };

                _menuItemOpen = new ToolStripMenuItem
                {
                    Text = Properties.Resources.Text_Systray_Open
                };
                _menuItemOpen.Click += MenuOpenClick;
                _menuItemOpen.Name = "OpenMenu";
                menuStrip.Items.Add(_menuItemOpen);

                _notifyIcon.ContextMenuStrip = menuStrip;

                // Right click opens ContextMenuStrip natively; left click goes through
                // NotifyIconClick.
                _notifyIcon.MouseUp += (s, e) => NotifyIconClick(s, e);
                _notifyIcon.DoubleClick += MenuOpenClick;
                _notifyIcon.MouseDoubleClick += MenuOpenClick;


                _sysTraySetupComplete = true;
            }).Task.ConfigureAwait(false);

            // The login state is read after the dispatcher work finishes, not on the UI thread.
            _isLoggedIn = GetIsLoggedInFromStore();
            await UpdateNotifyIconVisibility(_isLoggedIn);
        }
        catch (Exception ex)
        {
            this.LogInfo($"Unable to create system tray!{ex.Message}");
        }
    }

    internal virtual bool GetSysTrayStatus() => _sysTraySetupComplete;

    internal virtual void UpdateNotifedSysTrayMenu(object msg)
    {
        this.LogInfo("UpdateNotifedSysTrayMenu");

        // Fire-and-forget, so the pipe callback returns at once. It uses the cached _isLoggedIn
        // without rereading the store.
        _ = Task.Run(async () =>
        {
            await UpdateNotifyIconVisibility(_isLoggedIn);
        }).ConfigureAwait(false);
    }

    public async Task UpdateNotifyIconVisibility(bool isLoggedIn)
    {
        await Task.CompletedTask.ConfigureAwait(false);
    }

    /// <summary>
    /// Returns a closure rather than acting; the NotifyIcon must be changed on the UI thread, for
    /// example through CallUiThread.
    /// </summary>
    internal virtual Action SetNotifyActionVisibility(bool shouldBeVisible) => () =>
    {
        this.LogInfo($"{nameof(SetNotifyActionVisibility)} to {shouldBeVisible}");
        _notifyIcon.Visible = shouldBeVisible;
    };

    internal virtual async Task CallUiThread(Action action)
    {
        this.LogInfo($"{nameof(CallUiThread)}, action is set visibility");

        await System.Windows.Application.Current.Dispatcher.InvokeAsync(action)
            .Task.ConfigureAwait(false);
    }

    private void NotifyIconClick(object sender, MouseEventArgs e)
    {
        this.LogInfo("NotifyIconClick");
        if (e.Button == MouseButtons.Left)
        {
            // ShowContextMenu is a nonpublic NotifyIcon method; calling it by reflection opens the
            // menu on a left click as well.
            var mi = typeof(NotifyIcon).GetMethod("ShowContextMenu", BindingFlags.Instance | BindingFlags.NonPublic);
            mi.Invoke(_notifyIcon, null);
        }
    }

    private async void MenuOpenClick(object sender, EventArgs e)
    {
        this.LogInfo("MenuOpenClick");
        LaunchTheApp();

        await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
        {
            // Before the build _notifyIcon is still null, so the icon reset is skipped.
            if (_sysTraySetupComplete)
            {
                this.LogInfo("UpdateNotifedSysTrayMenu");
                _notifyIcon.Icon = GetDefaultTrayIcon();
            }
        })).Task.ConfigureAwait(false);
    }

    internal virtual async void LaunchTheApp()
    {
        try
        {
            // An empty app list launches nothing. LaunchAsync reports success as a bool.
            var list = await Package.Current.GetAppListEntriesAsync();
            if (list.FirstOrDefault() is not null)
            {
                var result = await list.First().LaunchAsync();
                this.LogInfo("tried to launch app, succeeded? " + result);
            }
        }
        catch (System.Exception x)
        {
            // An async void method gives exceptions no caller to reach, so they are logged here.
            this.LogError($"Exception launching OmenCC; {x.Message}");
        }
    }

    public void Dispose()
    {
        // Null-conditional, because Dispose may run before any build.
        _notifyIcon?.Dispose();
    }

    internal virtual bool IsHost { get; } = false;
}
