/*
 * Binds four mouse settings (DPI indicator, sensitivity, liftoff distance, polling rate) to the
 * model, writing each user change to hardware and reverting the property if the write fails. When
 * the model refreshes, BindingModelValues copies its values in while a static flag stops the
 * setters from writing back. Mouse attachment is checked at construction and on every
 * device-change message; when found, MouseAttachedHandler triggers a reload. An F24 key press or a
 * Restore Defaults click starts a 2000 ms lockout: a background worker keeps the restore item
 * disabled until a static stopwatch shared by all instances passes that time.
 */
using IXVEVO.Omen.AccessoryMouseSettingModule.Enums;
using IXVEVO.Omen.AccessoryMouseSettingModule.Models;
using IXVEVO.Omen.AccessoryMouseSettingModule.Properties;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.Model.Device.Models;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;

namespace IXVEVO.Omen.AccessoryMouseSettingModule.ViewModels
{
    public class AccessoryMouseSettingControlViewModel : BindableBase, IViewModelBase, IDisposable, INavigationAware
    {
        /// <summary>
        /// Static, so shared by every instance; DetectAttached clears it at once and sets it only
        /// inside its queued callback, so SetMouseDatas returns early until that callback has found
        /// a mouse.
        /// </summary>
        private static bool IsMouseAttached = false;
        /// <summary>
        /// While true, every property setter only stores its value and raises change notification,
        /// skipping the hardware write; being static, this applies to all instances at once.
        /// </summary>
        private static bool isRebindingValues = false;
        private readonly Models.IAccessoryMouseSettingControlModel _accessoryMouseSettingControlModel;
        private IMenuItem _moduleHeader;
        /// <summary>
        /// Runs DPISettingTime, which holds the restore item disabled until the stopwatch reaches
        /// blockTimeMs.
        /// </summary>
        private BackgroundWorker blockTimer;
        private const int blockTimeMs = 2000;
        /// <summary>
        /// Shared across instances; a constructor replaces it only while it is not running, so a
        /// lockout already counting keeps its clock.
        /// </summary>
        private static Stopwatch stopwatch = new Stopwatch();
        private static object lockobj = new object();
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// Passed as the event value on every analytics call below.
        /// </summary>
        private const int HpaDefaultEventValue = 1;

        public AccessoryMouseSettingControlViewModel(Models.IAccessoryMouseSettingControlModel accessoryMouseSettingControlModel, IAnalyticsService analyticsService)
        {
            _accessoryMouseSettingControlModel = accessoryMouseSettingControlModel;
            BackgroundImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";
            ModuleHeader = ModuleHeaderItem;
            _analyticsService = analyticsService;
            RestoreDefaultsMenuItem = GetRestoreDefaultsItem();
            InfoPopup = GetDefaultInfoPopup();
            blockTimer = new BackgroundWorker();
            blockTimer.WorkerSupportsCancellation = true;
            blockTimer.DoWork += DPISettingTime;
            if (!stopwatch.IsRunning)
                stopwatch = new Stopwatch();
            // Subscribed before DetectAttached runs, so the callback DetectAttached queues, which
            // invokes this handler, reaches SetMouseDatas.
            MouseAttachedHandler += SetMouseDatas;
            DetectAttached();
            OmenHwndSourceHook.Instance.RegisterKeyDownEvent(ButtonDownEventHandler);
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChangeEventHandler);
            OmenPubSubEventBase<AccessoryMouseSettingsEvents, DPIDragEventArg>.Instance.Subscribe(DPIDragEvent);
        }

        #region ModelBindingCenterLogic

        public delegate void MouseAttachedChanged();

        /// <summary>
        /// Public field; DetectAttached invokes it only after confirming a mouse is attached.
        /// </summary>
        public MouseAttachedChanged MouseAttachedHandler;


        /// <summary>
        /// Restarts the stopwatch from zero and starts the worker only if it is idle; a worker
        /// already looping reads the restarted stopwatch, so each call extends the lockout.
        /// Example: a call at 0 ms and another at 1500 ms re-enable the item at 3500 ms.
        /// </summary>
        private void RestartDPITimer()
        {
            RestoreDefaultsMenuItem.MenuEnabled = false;

            stopwatch.Restart();

            if (!blockTimer.IsBusy)
            {
                blockTimer.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Runs on the worker's thread and exits when 2000 ms have elapsed or cancellation is
        /// requested, then re-enables the restore item and resets the stopwatch, which stops it so
        /// the next constructor replaces it.
        /// </summary>
        private void DPISettingTime(object sender, DoWorkEventArgs e)
        {
            // The empty body polls the stopwatch continuously with no pause between checks.
            do
            {
            } while (stopwatch.ElapsedMilliseconds < blockTimeMs && !blockTimer.CancellationPending);

            RestoreDefaultsMenuItem.MenuEnabled = true;
            stopwatch.Reset();
        }

        /// <summary>
        /// Every device-change message reruns attachment detection, which reloads settings when a
        /// mouse is present.
        /// </summary>
        private void DeviceChangeEventHandler(DeviceChangeEventObject obj)
        {
            DetectAttached();
        }

        private void ButtonDownEventHandler(KeyDownEventObject obj)
        {
            // Only F24 acts; any other key is ignored.
            if (((Core.Common.KeyboardHookEventArgs)obj.Payload.Object).Key == System.Windows.Input.Key.F24)
            {
                RestartDPITimer();
                SetMouseDatas();
            }
        }

        #region DataModelSyncLogic

        /// <summary>
        /// Clears the flag synchronously, then queues the check on the calling thread's dispatcher;
        /// if no mouse is attached the flag stays false and the handler is not invoked.
        /// </summary>
        private void DetectAttached()
        {
            IsMouseAttached = false;

            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
            {
                if (DeviceModel.Instance.IsAccessoryAttached(AccessoryType.Mouse))
                {
                    IsMouseAttached = true;
                    MouseAttachedHandler?.Invoke();
                }
            })); ;
        }

        /// <summary>
        /// The reload is queued on the dispatcher; properties are rebound only when
        /// ReloadMouseSetting returns true, so a failed reload leaves the displayed values
        /// unchanged.
        /// </summary>
        private void SetMouseDatas()
        {
            if (!IsMouseAttached)
                return;

            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
            {
                if (_accessoryMouseSettingControlModel.ReloadMouseSetting())
                {
                    BindingModelValues();
                }
            }));
        }


        private DpiIndicator _dpiIndicator;

        public DpiIndicator DpiIndicator
        {
            get => _dpiIndicator;
            set
            {
                // The previous value is kept so a failed hardware write can restore it; the second
                // SetProperty raises change notification again, so the bound control returns to
                // the old choice.
                var original = _dpiIndicator;
                SetProperty(ref _dpiIndicator, value);
                if (isRebindingValues)
                    return;

                if (!_accessoryMouseSettingControlModel.SetDpiIndicatorToHW(value))
                {
                    SetProperty(ref _dpiIndicator, original);
                }
            }
        }

        /// <summary>
        /// Each read builds a new item whose MenuData is the enum member's name; ToolTipButtonClick
        /// matches on that string to pick the popup text and position.
        /// </summary>
        public MenuItem DpiIndicatorTipButton =>
            new MenuItem
            {
                MenuCommand = new DelegateCommand<string>(ToolTipButtonClick),
                MenuData = SettingToolTip.DpiIndicator.ToString(),
            };

        /// <summary>
        /// Set by DPIDragEvent; while true the sensitivity setter only stores each slider position,
        /// so intermediate positions are not sent to hardware.
        /// </summary>
        private bool isSliderDraging = false;
        private SensitivityDPI _sensitivityDPI;
        public SensitivityDPI SensitivityDPI
        {
            get => _sensitivityDPI;
            set
            {
                // Same write-then-revert pattern as DpiIndicator, with one extra skip while the
                // slider is dragged.
                var original = _sensitivityDPI;                     
                SetProperty(ref _sensitivityDPI, value);              
                if (isSliderDraging) 
                    return;
                if (isRebindingValues)
                    return;

                if (!_accessoryMouseSettingControlModel.SetSensitivityToHW(value))
                {
                    SetProperty(ref _sensitivityDPI, original);
                }
            }
        }

        /// <summary>
        /// When the drag ends, the value last stored during the drag is sent once; the returned
        /// bool is not checked here, so the property keeps the dragged value either way.
        /// </summary>
        private void DPIDragEvent(DPIDragEventArg obj)
        {
            isSliderDraging = obj.IsDragging;
            if (!isSliderDraging)
            {
                _accessoryMouseSettingControlModel.SetSensitivityToHW(SensitivityDPI);
            }
        }


        public MenuItem SensitivityDpiTipButton =>
            new MenuItem
            {
                MenuCommand = new DelegateCommand<string>(ToolTipButtonClick),
                MenuData = SettingToolTip.SensitivityDPI.ToString(),
            };

        /// <summary>
        /// Same write-then-revert pattern as DpiIndicator, applied to liftoff distance.
        /// </summary>
        private LiftoffDistance _liftoffDistance;

        public LiftoffDistance LiftoffDistance
        {
            get => _liftoffDistance;
            set
            {
                var original = _liftoffDistance;
                SetProperty(ref _liftoffDistance, value);
                if (isRebindingValues)
                    return;

                if (!_accessoryMouseSettingControlModel.SetLiftoffDistanceToHW(value))
                {
                    SetProperty(ref _liftoffDistance, original);
                }
            }
        }

        public MenuItem LiftoffDistanceTipButton =>
            new MenuItem
            {
                MenuCommand = new DelegateCommand<string>(ToolTipButtonClick),
                MenuData = SettingToolTip.LiftoffDistance.ToString(),
            };

        /// <summary>
        /// Same write-then-revert pattern as DpiIndicator, applied to polling rate.
        /// </summary>
        private PollingRate _pollingRate;

        public PollingRate PollingRate
        {
            get => _pollingRate;
            set
            {
                var original = _pollingRate;
                SetProperty(ref _pollingRate, value);
                if (isRebindingValues)
                    return;

                if (!_accessoryMouseSettingControlModel.SetPollingRateToHW(value))
                {
                    SetProperty(ref _pollingRate, original);
                }
            }
        }

        public MenuItem PollingRateTipButton =>
            new MenuItem
            {
                MenuCommand = new DelegateCommand<string>(ToolTipButtonClick),
                MenuData = SettingToolTip.PollingRate.ToString(),
            };

        private IMenuItem _restoreDefaultsItem;

        /// <summary>
        /// The constructor assigns it once; RestartDPITimer and the worker then only toggle its
        /// MenuEnabled.
        /// </summary>
        public IMenuItem RestoreDefaultsMenuItem
        {
            get => _restoreDefaultsItem;
            set => SetProperty(ref _restoreDefaultsItem, value);
        }

        private IMenuItem GetRestoreDefaultsItem()
        {
            return new MenuItem
            {
                MenuName = Resources.Text_RestoreDefaults,
                MenuData = Resources.Text_RestoreDefaults,
                MenuCommand = RestoreDefaultCommand,
                MenuStyle = Application.Current.Resources["MouseRestoreDefaultsButtonStyle"] as Style,
                MenuEnabled = true
            };
        }

        private DelegateCommand<string> _restoreDefaultCommand;

        /// <summary>
        /// Created on first access and cached, so every read returns the same command.
        /// </summary>
        private DelegateCommand<string> RestoreDefaultCommand => _restoreDefaultCommand ??
                                                                 (_restoreDefaultCommand =
                                                                     new DelegateCommand<string>(
                                                                         RestoreDefaultMenuClick));


        /// <summary>
        /// The analytics event is sent on every click, even during a lockout; while the worker is
        /// busy the click then does nothing more. Otherwise it starts a new lockout and queues the
        /// reset, rebinding only if RestoreToDefault returns true.
        /// </summary>
        private void RestoreDefaultMenuClick(string obj)
        {
            HPA_RestoreDefault();
            if (blockTimer.IsBusy)
                return;
            RestartDPITimer();
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
            {
                if (_accessoryMouseSettingControlModel.RestoreToDefault())
                {
                    BindingModelValues();
                }
            }));
        }

        private PopupMenuItem _infoPopup;

        public PopupMenuItem InfoPopup
        {
            get => _infoPopup;
            set => SetProperty(ref _infoPopup, value);
        }

        /// <summary>
        /// Called from the constructor before any values are loaded, so MenuData holds the name of
        /// the default SensitivityDPI value; the popup starts hidden.
        /// </summary>
        public PopupMenuItem GetDefaultInfoPopup()
        {
            return new PopupMenuItem
            {
                MenuName = Resources.Text_ResolutionOfMouseMovementInDPI,
                MenuVisibility = false,
                MenuCommand = new DelegateCommand<string>(TipCloseButtonClick),
                MenuData = SensitivityDPI.ToString()
            };
        }

        private void TipCloseButtonClick(object obj)
        {
            InfoPopup.MenuVisibility = false;
        }

        /// <summary>
        /// The clicked item's enum name selects the popup text and offsets; the sums evaluate to
        /// 422 and 296. An unmatched string leaves text and position unchanged but still shows the
        /// popup.
        /// </summary>
        private void ToolTipButtonClick(object obj)
        {
            string clickedToolTip = (string)obj;

            if (clickedToolTip == SettingToolTip.SensitivityDPI.ToString())
            {
                InfoPopup.MenuName = Resources.Text_ResolutionOfMouseMovementInDPI;
                InfoPopup.VerticalOffset = -27;
                InfoPopup.HorizontalOffset = 50;
            }
            if (clickedToolTip == SettingToolTip.DpiIndicator.ToString())
            {
                InfoPopup.MenuName = Resources.Text_ShowColorOnMouseWheelToReflectDPISetting;
                InfoPopup.VerticalOffset = -27;
                InfoPopup.HorizontalOffset = 423 - 1;
            }
            if (clickedToolTip == SettingToolTip.PollingRate.ToString())
            {
                InfoPopup.MenuName = Resources.Text_HowOftenTheMousePositionIsReportedBackToPC;
                InfoPopup.VerticalOffset = 150;
                InfoPopup.HorizontalOffset = 50;
            }
            if (clickedToolTip == SettingToolTip.LiftoffDistance.ToString())
            {
                InfoPopup.MenuName = Resources.Text_DistanceTheMouseCanBeLifted;
                InfoPopup.VerticalOffset = 150 + 180 - 34;
                InfoPopup.HorizontalOffset = 41;
            }

            // An already visible popup is only retargeted, so clicking another tip moves it
            // instead of reopening it.
            if (!InfoPopup.MenuVisibility)
                InfoPopup.MenuVisibility = true;
        }


        public IMenuItem ModuleHeader
        {
            get => _moduleHeader;
            set => SetProperty(ref _moduleHeader, value);
        }

        private string _backgroundImage;

        public string BackgroundImage
        {
            get => _backgroundImage;
            set => SetProperty(ref _backgroundImage, value);
        }

        /// <summary>
        /// Builds a new item on each read; the constructor stores one in ModuleHeader.
        /// </summary>
        public IMenuItem ModuleHeaderItem =>
            new MenuItem
            {
                MenuName = Resources.Text_Settings,
                MenuStyle = Application.Current.Resources["SystemMenuButtonStyle"] as Style
            };

        public ObservableCollection<IMenuItem> TopNavMenuCollection { get; set; }

        public ObservableCollection<IMenuItem> ModeMenuCollection { get; set; }

        public string ModeMenuLabel { get; set; }

        private string Category => GaConstants.CategoryMouse;

        private string SubmoduleName => GaConstants.AccessoryMouseModuleName;

        /// <summary>
        /// Sends one "ResetClicked" event with the not-applicable label, tagged with the module
        /// name.
        /// </summary>
        internal void HPA_RestoreDefault()
        {
            String action = "ResetClicked";

            CustomDimensionsForSingleCall customDimensions = new CustomDimensionsForSingleCall(_analyticsService);
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(GaConstants.Cd19_ModuleName, SubmoduleName));

            CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(
                Category, action, GaConstants.LabelNA, HpaDefaultEventValue, customDimensions);
        }

        /// <summary>
        /// HPA_Sensitivity looks up labels by indexing this map, so a SensitivityDPI value not
        /// listed here throws KeyNotFoundException.
        /// </summary>
        Dictionary<SensitivityDPI, String> sensitivityDictionary = new Dictionary<SensitivityDPI, string>
        {
            { SensitivityDPI.DPI_400, "400" },
            { SensitivityDPI.DPI_800, "800" },
            { SensitivityDPI.DPI_1200, "1200" },
            { SensitivityDPI.DPI_1800, "1800" },
            { SensitivityDPI.DPI_2400, "2400" },
            { SensitivityDPI.DPI_3600, "3600" },
            { SensitivityDPI.DPI_4800, "4800" },
            { SensitivityDPI.DPI_7200, "7200" },
            { SensitivityDPI.DPI_9600, "9600" },
            { SensitivityDPI.DPI_12000, "12000" },
            { SensitivityDPI.DPI_14200, "14200" },
            { SensitivityDPI.DPI_16000, "16000" }
        };

        Dictionary<PollingRate, String> pollingRateDictionary = new Dictionary<PollingRate, String>
        {
            { PollingRate.Rate_125, "125" },
            { PollingRate.Rate_250, "250" },
            { PollingRate.Rate_500, "500" },
            { PollingRate.Rate_1000, "1000" }
        };
        internal void HPA_DpiIndicator(DpiIndicator setting)
        {
            String action = "DPIIndicatorToggle";
            // The "G" format gives the member name, or the number if the value matches no defined
            // member.
            String label = setting.ToString("G");

            CustomDimensionsForSingleCall customDimensions = new CustomDimensionsForSingleCall(_analyticsService);
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(GaConstants.Cd19_ModuleName, SubmoduleName));

            CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(
                Category, action, label, HpaDefaultEventValue, customDimensions);
        }
        internal void HPA_LiftoffDistance(LiftoffDistance setting)
        {
            String action = "LiftoffDistanceToggle";
            String label = setting.ToString("G");

            CustomDimensionsForSingleCall customDimensions = new CustomDimensionsForSingleCall(_analyticsService);
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(GaConstants.Cd19_ModuleName, SubmoduleName));

            CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(
                Category, action, label, HpaDefaultEventValue, customDimensions);
        }
        internal void HPA_PollingRate(PollingRate setting)
        {
            String action = "PollingRateSlidebar";
            // Example: Rate_500 gives the label "500"; a value missing from the map throws
            // KeyNotFoundException.
            String label = pollingRateDictionary[setting];

            CustomDimensionsForSingleCall customDimensions = new CustomDimensionsForSingleCall(_analyticsService);
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(GaConstants.Cd19_ModuleName, SubmoduleName));

            CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(
                Category, action, label, HpaDefaultEventValue, customDimensions);
        }
        internal void HPA_Sensitivity(SensitivityDPI setting)
        {
            String action = "SensitivitySlidebar";
            String label = sensitivityDictionary[setting];

            CustomDimensionsForSingleCall customDimensions = new CustomDimensionsForSingleCall(_analyticsService);
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(GaConstants.Cd19_ModuleName, SubmoduleName));

            CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(
                Category, action, label, HpaDefaultEventValue, customDimensions);
        }
        #endregion

        /// <summary>
        /// Sets the flag so the four assignments below only update the displayed values without
        /// writing them back to hardware; they read the model's current values, including Sentivity
        /// for sensitivity.
        /// </summary>
        private void BindingModelValues()
        {
            isRebindingValues = true;
            DpiIndicator = _accessoryMouseSettingControlModel.DpiIndicator;
            LiftoffDistance = _accessoryMouseSettingControlModel.LiftoffDistance;
            SensitivityDPI = _accessoryMouseSettingControlModel.Sentivity;
            PollingRate = _accessoryMouseSettingControlModel.PollingRate;
            isRebindingValues = false;
        }

        #endregion

        /// <summary>
        /// Cancellation is cooperative: the worker's loop sees CancellationPending and exits, and
        /// DPISettingTime still re-enables the restore item and resets the stopwatch. An idle
        /// worker is left undisposed.
        /// </summary>
        public void Dispose()
        {
            if (stopwatch.IsRunning)
                stopwatch.Stop();
            if (blockTimer.IsBusy)
            {
                blockTimer.CancelAsync();
                blockTimer.Dispose();
            }
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Each navigation logs the view twice, with a separate new GUID for each sink.
            ModuleAnalyticsBase.TrackView(Guid.NewGuid().ToString(), "Settings", true);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + Guid.NewGuid().ToString() + ", ViewData=Settings");
        }

        /// <summary>
        /// Returning true lets Prism reuse this instance for every navigation request to this view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
