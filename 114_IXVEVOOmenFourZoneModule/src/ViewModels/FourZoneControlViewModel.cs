/*
 * Runs the lighting page shell. It fills the mode menu and swaps the displayed settings control
 * when a mode event arrives. Over a background pipe named per session, it switches the keyboard
 * between inversion and normal mode as the page or window is entered, left, minimised, restored or
 * closed. Entering the page re-reads colour settings and records analytics; on a pool task it may
 * ask the install monitor pipe to install the Windows Lighting driver, then rebuilds the Light
 * Studio context. Profile changes are followed only while the IsActive setter has marked the view
 * active.
 */
using IXVEVO.Omen;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.Model.Device;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.FourZoneModule.Models;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Logger;
using Prism;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.FourZoneModule.ViewModels
{
    public class FourZoneControlViewModel : BindableBase, IViewModelBase, INavigationAware, IActiveAware, IOmenWindowEventAware
    {
        private IMenuItem moduleHeader;
        private ObservableCollection<IMenuItem> _topNavMenuCollection;
        private string _modeMenuLabel;
        private ObservableCollection<IMenuItem> _modeMenuCollection;
        private IFourZoneModel _fourZoneModel;
        /// <summary>
        /// Maps each mode to the UIElement shown for it; ModeButtonClick indexes it directly, so
        /// any mode that can be raised needs an entry.
        /// </summary>
        private Dictionary<FourZoneConsts.FourZoneModeSetting, UIElement> _fourZoneSettingControlList;
        private UIElement _fourZoneSettingControl;
        private string _backgroundImage;

        private bool _isActive;
        private OmenLightStudioDataContext _lightStudioDataContext;
        /// <summary>
        /// Pipe to the background lighting process; it carries the NormalMode and InversionMode
        /// requests sent from navigation, window state and closing.
        /// </summary>
        private PipeClientV2 _pipeClient;

        public bool IsActive
        {
            get => _isActive;
            set
            {
                // IsActiveChanged is raised only on a real change, so setting the same value twice
                // does not subscribe OnProfileChanged twice through OnActiveChanged.
                if (_isActive != value)
                {
                    _isActive = value;
                    this.IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler IsActiveChanged;

        public OmenLightStudioDataContext LightStudioDataContext
        {
            get => _lightStudioDataContext;
            set => SetProperty(ref _lightStudioDataContext, value);
        }

        public StartupSanityCheckControlViewModel SanityCheckVM { get; set; }

        /// <summary>
        /// The current Windows session id is appended to the pipe name, so the name differs per
        /// logon session.
        /// </summary>
        private readonly PipeClientV3 _pipeClientOIM = new PipeClientV3("IXVEVO.Omen.OmenInstallMonitor" + Process.GetCurrentProcess().SessionId, null);

        public FourZoneControlViewModel(IFourZoneModel fourZoneModel)
        {
            _fourZoneModel = fourZoneModel;
            BackgroundImage = _fourZoneModel.BackgroundImage;
            ModuleHeader = _fourZoneModel.GetModuleHeader();
            ModeMenuLabel = _fourZoneModel.GetModeMenuLabel();
            ModeMenuCollection = _fourZoneModel.GetModeMenuCollection();
            _fourZoneSettingControlList = _fourZoneModel.GetFourZoneSettingControlList();

            // Mode events swap the visible control and count as a user click; FourZoneDefaultData
            // events restore a saved mode without sending analytics.
            FourZoneEvents<FourZoneConsts.FourZoneModeSetting>.Instance.Subscribe(ModeButtonClick);
            FourZoneEvents<FourZoneDefaultData>.Instance.Subscribe(RefreshLastSetting);

            _fourZoneModel.InitialColorSettings();
            IsActiveChanged += OnActiveChanged;

            string pipeName = "IXVEVO.Omen.Background.FourZone" + Process.GetCurrentProcess().SessionId;
            this._pipeClient = new PipeClientV2(pipeName, null);

            // Application.Current.MainWindow must already exist when this view model is built;
            // closing it sends NormalMode.
            Application.Current.MainWindow.Closing += MainWindow_Closing;

            LightStudioDataContext = new OmenLightStudioDataContext("FourZoneKb", BasicLightingCallback);
            SanityCheckVM = new StartupSanityCheckControlViewModel();
        }

        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // The send runs on a pool task that is not awaited, so closing is not held up by it.
            Task.Run(async () =>
            {
                await this._pipeClient.SendMsgAsync(new PerseusRevMsg()
                {
                    FuncType = (int)PipeFuncType.NormalMode
                }, 3000);
            });
        }

        private void OnActiveChanged(object sender, EventArgs e)
        {
            // Profile changes are tracked only while the view is active; becoming inactive
            // unsubscribes, so a hidden page does not reload.
            if (IsActive)
            {
                IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService.ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            }
            else
            {
                IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService.ProfileManager.Instance.UnsubscribeProfileChanged(OnProfileChanged);
            }
        }

        private void OnProfileChanged()
        {
            // The reload is queued on the dispatcher so OnNavigatedTo, which sets bound
            // properties, runs on the UI thread; its context argument is never read, so null is
            // passed.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.OnNavigatedTo(null);
            }));
        }

        private void RefreshLastSetting(FourZoneDefaultData obj)
        {
            // The saved mode number is cast straight to the enum and becomes both the current and
            // the last mode.
            _fourZoneModel.CurrentFourZoneModeSetting = (FourZoneConsts.FourZoneModeSetting)obj.Mode;
            _fourZoneModel.LastFourZoneModeSetting = _fourZoneModel.CurrentFourZoneModeSetting;
            // Marks the first menu item whose MenuData equals the enum name, e.g. "Static"; items
            // are matched by name, not by number.
            foreach (IMenuItem iMenu in ModeMenuCollection)
            {
                if (iMenu.MenuData == _fourZoneModel.CurrentFourZoneModeSetting.ToString())
                {
                    iMenu.MenuChecked = true;
                    break;
                }
            }
            // sendGA is false, so restoring a saved mode is not reported as a click.
            ModeButtonClick(_fourZoneModel.CurrentFourZoneModeSetting, false);
        }

        private void ModeButtonClick(FourZoneConsts.FourZoneModeSetting obj)
        {
            this.ModeButtonClick(obj, true);
        }

        private void ModeButtonClick(FourZoneConsts.FourZoneModeSetting obj, bool sendGA)
        {
            // The indexer throws KeyNotFoundException for a mode with no control in the list.
            FourZoneSettingControl = _fourZoneSettingControlList[obj];
            if (sendGA)
            {
                // Only Static and Off report a click; other modes just swap the control.
                switch (obj)
                {
                    case FourZoneConsts.FourZoneModeSetting.Static:
                        HPA_StaticMode();
                        break;

                    case FourZoneConsts.FourZoneModeSetting.Off:
                        HPA_OffMode();
                        break;
                }
            }
        }

        public UIElement FourZoneSettingControl
        {
            get
            {
                return _fourZoneSettingControl;
            }
            set
            {
                SetProperty(ref _fourZoneSettingControl, value);
            }
        }
        public string BackgroundImage
        {
            get
            {
                return _backgroundImage;
            }
            set { SetProperty(ref _backgroundImage, value); }
        }

        public IMenuItem ModuleHeader
        {
            get
            {
                return moduleHeader;
            }
            set
            {
                SetProperty(ref moduleHeader, value);
            }
        }

        public ObservableCollection<IMenuItem> TopNavMenuCollection
        {
            get
            {
                return _topNavMenuCollection;
            }
            set
            {
                SetProperty(ref _topNavMenuCollection, value);
            }
        }

        public string ModeMenuLabel
        {
            get
            {
                return _modeMenuLabel;
            }
            set
            {
                SetProperty(ref _modeMenuLabel, value);
            }
        }

        public ObservableCollection<IMenuItem> ModeMenuCollection
        {
            get
            {
                return _modeMenuCollection;
            }
            set
            {
                SetProperty(ref _modeMenuCollection, value);
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes the region reuse this same instance on every navigation to the
            // view.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Leaving the page hands the keyboard back to normal mode without waiting for the
            // reply.
            Task.Run(async () => await this._pipeClient.SendMsgAsync(new PerseusRevMsg { FuncType = (int)PipeFuncType.NormalMode }, 3000));
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            HPA_SetScreenView();
            SanityCheckUtilities.RunSanityCheck(SanityCheckVM);

            // Inversion is requested while the page is shown; the send is not awaited, so
            // InitialColorSettings runs without waiting on the reply.
            Task.Run(async () => await this._pipeClient.SendMsgAsync(new PerseusRevMsg { FuncType = (int)PipeFuncType.InversionMode }, 3000));
            _fourZoneModel.InitialColorSettings();

            // The mode name read after InitialColorSettings is the one the launch event reports.
            string lightingMode = _fourZoneModel.CurrentFourZoneModeSetting.ToString();
            HPA_Launch(lightingMode);
            LightStudioDataContext.UpdateVisibility();
            Task.Run(() =>
            {
                try
                {
                    // The install path runs only when the driver is missing and the platform
                    // supports it.
                    if (!WindowsLightingUtility.IsDriverInstalled() && WindowsLightingUtility.IsDriverSupport())
                    {
                        OMENEventSource.Log.Info("InstallWindowsLighting Start");
                        IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper.IAppInstallUtilities appInstallUtilities = IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper.OmenInstallMonitorAppInstallUtilities.Create();
                        // When the helper is not under Program Files, its files are copied to a
                        // temporary Win32 location and the helper is launched before the install
                        // command is sent.
                        if (!appInstallUtilities.IsHelperInProgramFiles())
                        {
                            appInstallUtilities.CopyFilesFromUWPToTempWin32();
                            appInstallUtilities.LaunchHelper(false);
                        }
                        string sourceFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                        // Cuts the path at the last "\OmenCommandCenterApp" and appends the
                        // lighting folder: "C:\X\OmenCommandCenterApp\bin" gives
                        // "C:\X\OmenCommandCenterApp\OMENLighting". Without the marker, cIndex is
                        // -1, the prefix is empty and the result is
                        // "\OmenCommandCenterApp\OMENLighting".
                        int cIndex = sourceFolder.LastIndexOf("\\OmenCommandCenterApp");
                        string s_pHSFilefolder = sourceFolder.Substring(0, cIndex >= 0 ? cIndex : 0) + "\\OmenCommandCenterApp\\OMENLighting";
                        SendPipeMessageOIM(OmenInstallMonitorCmd.InstallWindowsLighting, s_pHSFilefolder);
                        // SendPipeMessageOIM returns before its send completes, so this
                        // three-second sleep is the only spacing between the install command and
                        // rebuilding the Light Studio context.
                        System.Threading.Thread.Sleep(3000);
                        OMENEventSource.Log.Info("InstallWindowsLighting End");
                        // A fresh context replaces the bound one, and SetProperty raises the
                        // change notification from this pool thread.
                        LightStudioDataContext = new OmenLightStudioDataContext("FourZoneKb", BasicLightingCallback);
                        LightStudioDataContext.UpdateVisibility();

                    }
                }
                catch (Exception ex)
                {
                    // Install failures are logged at Info level and not rethrown, so navigation
                    // itself is unaffected.
                    OMENEventSource.Log.Info("InstallWindowsLighting ex = " + ex.ToString());
                }
            });
        }

        private void HPA_SetScreenView()
        {
            // Each analytics call gets a fresh GUID that is also written into the logger event,
            // which ties the two records together.
            var TrackID = Guid.NewGuid().ToString();

            AnalyticsLocator.AnalyticsService.TrackView(TrackID, "/lighting");
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={TrackID}, ViewData=/lighting");
        }

        private void HPA_Launch(string lightingMode)
        {
            var TrackID = Guid.NewGuid().ToString();

            // The lighting-mode dimension is set under the same TrackID before TrackEvent, so it
            // belongs to this launch event.
            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, (int)AnalyticsDimension.LightingMode, lightingMode);
            AnalyticsLocator.AnalyticsService.TrackEvent(TrackID, "Launch", "ReadSavedLightingMode", "Lighting4Zone", 0);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={TrackID}, Category=Launch, Action=ReadSavedLightingMode");
        }

        public void HPA_StaticMode()
        {
            var TrackID = Guid.NewGuid().ToString();

            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, (int)AnalyticsDimension.Platform, "Lighting4Zone");
            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, (int)AnalyticsDimension.LightingMode, FourZoneConsts.FourZoneModeSetting.Static.ToString());
            AnalyticsLocator.AnalyticsService.TrackEvent(TrackID, "Lighting4Zone", "StaticColorModeClicked", "/lighting", 0);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={TrackID}, Category=Lighting4Zone, Action=StaticColorModeClicked");
        }

        public void HPA_OffMode()
        {
            var TrackID = Guid.NewGuid().ToString();

            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, (int)AnalyticsDimension.Platform, "Lighting4Zone");
            AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, (int)AnalyticsDimension.LightingMode, FourZoneConsts.FourZoneModeSetting.Off.ToString());
            AnalyticsLocator.AnalyticsService.TrackEvent(TrackID, "Lighting4Zone", "OffModeClicked", "/lighting", 0);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={TrackID}, Category=Lighting4Zone, Action=OffModeClicked");
        }


        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            // Returning false lets the main window close without this page holding it open.
            return false;
        }

        /// <summary>
        /// Minimising hands the keyboard back to normal mode and restoring to Normal or Maximised
        /// asks for inversion again.
        /// </summary>
        public void WindowStateChange(WindowState state)
        {
            if (state == WindowState.Minimized)
            {
                Task.Run(async () => await this._pipeClient.SendMsgAsync(new PerseusRevMsg { FuncType = (int)PipeFuncType.NormalMode }, 3000));
            }
            else if (state == WindowState.Normal || state == WindowState.Maximized)
            {
                Task.Run(async () => await this._pipeClient.SendMsgAsync(new PerseusRevMsg { FuncType = (int)PipeFuncType.InversionMode }, 3000));
            }
        }
        private void BasicLightingCallback()
        {
        }
        /// <summary>
        /// Sends an install monitor command with a payload. The send task is discarded and -1 is
        /// passed as the timeout unchanged, so callers get no result and no error back.
        /// </summary>
        public void SendPipeMessageOIM(OmenInstallMonitorCmd command, object data = null)
        {

            Task.Run(() => {
                PerseusRevMsg para = new PerseusRevMsg()
                {
                    FuncType = (int)command,
                    SendParameter = data
                };
                _ = _pipeClientOIM.SendMsgAsync(para, -1);
            });
        }
    }

}
