/*
 * Shared view model for an accessory's power page. On navigation it refreshes the accessory's
 * status through a lazily built auto-report helper, subscribes to that helper's wireless and
 * battery reports, and maps the results into a BatteryControlViewModel and a warning flag.
 * Device-change notifications from a window hook and report callbacks both lead back to
 * UpdateBatteryControl and UpdateConnectionType. Subclasses supply the accessory type and
 * ModuleOnNavigatedInit. They may also supply image properties and a different helper. Initialize
 * must run before any battery update, since those write into BatteryVM.
 */
using IXVEVO.Omen.AccessoryPowerModule.Enums;
using IXVEVO.Omen.AccessoryPowerModule.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using Prism;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Windows;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using Domain = IXVEVO.Omen.Core.Model.Device.Models.DeviceModel;
using Consts = Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts;
using McuSDK2Common = Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;

namespace IXVEVO.Omen.AccessoryPowerModule.ViewModels
{
    public class BaseMainViewModel : BindableBase, INavigationAware, IActiveAware
    {
        protected AccessoryPowerControlModel _model;
        private BatteryControlViewModel _batteryVM;
        protected Thickness _deviceImageMargin;
        private bool _warningViewVisibility;
        protected AccessoryAutoReportHelper _infoHelper;
        public string BackgroundImage => "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";

        public BatteryControlViewModel BatteryVM
        {
            get => _batteryVM;
            set => SetProperty(ref _batteryVM, value);
        }

        public virtual double DeviceImageWidth => 0D;

        public virtual Thickness DeviceImageMargin
        {
            get => _deviceImageMargin;
            set => SetProperty(ref _deviceImageMargin, value);
        }

        public virtual string DeviceImageSource => null;

        public bool WarningViewVisibility
        {
            get => _warningViewVisibility;
            set => SetProperty(ref _warningViewVisibility, value);
        }

        public virtual AccessoryEnums.AccessoryType AccessoryType { get; }

        /// <summary>
        /// Built on first read, so AccessoryType comes from the subclass override. It maps
        /// WirelessInfo reports to WirelessStatusChange and BatteryInfo reports to
        /// BatteryStatusChange. The last argument is 5 for Mouse_Jolteon and 30 for every other
        /// type.
        /// </summary>
        protected virtual AccessoryAutoReportHelper InfoHelper => _infoHelper ??
            (_infoHelper = new AccessoryAutoReportHelper(AccessoryType,
                new System.Collections.Generic.Dictionary<McuSDK2Common.ReportType, Consts.ReceiveMsg>()
                {
                    { McuSDK2Common.ReportType.WirelessInfo, WirelessStatusChange },
                    { McuSDK2Common.ReportType.BatteryInfo, BatteryStatusChange }
                }, AccessoryType==AccessoryEnums.AccessoryType.Mouse_Jolteon ? 5 : 30));

        public virtual bool EnableProfile => false;

        public event EventHandler IsActiveChanged;
        private bool _isActive;

        public bool IsActive
        {
            get => this._isActive;
            set
            {
                // The event is raised only on a real change, so setting the same value twice does
                // not subscribe the profile handler twice.
                if (_isActive != value)
                {
                    this._isActive = value;
                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// When EnableProfile is true, the handler subscribes to profile changes while the page is
        /// active and unsubscribes when it is not. A profile change then re-runs
        /// ModuleOnNavigatedInit.
        /// </summary>
        private void OnActiveChanged(object sender, EventArgs e)
        {
            if (EnableProfile)
            {
                if (IsActive)
                {
                    ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
                }
                else
                {
                    ProfileManager.Instance.UnsubscribeProfileChanged(OnProfileChanged);
                }
            }
        }

        private void OnProfileChanged()
        {
            ModuleOnNavigatedInit();
        }

        public BaseMainViewModel()
        {
            // The class listens to its own event, so the IsActive setter alone drives profile
            // subscription.
            IsActiveChanged += OnActiveChanged;
        }

        public virtual void Initialize()
        {
            // OnNavigatedTo calls Initialize only while BatteryVM is null, so this registration
            // happens once per instance.
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChangeEventHandler);
            BatteryVM = new BatteryControlViewModel();
            DeviceImageMargin = new Thickness(0d, 0d, 0d, 0d);
        }

        protected async virtual void DeviceChangeEventHandler(DeviceChangeEventObject obj)
        {
            // Compare returns 0 when the vendor ID equals "03F0", ignoring case. The PID must also
            // map through PidTable to this model's AccessoryType, so events from other devices are
            // ignored. The ContainsKey check keeps the indexer from throwing on an unknown PID.
            int result = string.Compare("03F0", obj.Vid, StringComparison.OrdinalIgnoreCase);
            if (result == 0 && Domain.PidTable.ContainsKey(obj.Pid) && Domain.PidTable[obj.Pid] == AccessoryType)
            {
                await InfoHelper.UpdateDeviceStatus();
                // The warning shows when the accessory is neither physically attached nor
                // wirelessly connected.
                WarningViewVisibility = !InfoHelper.IsPhysicalAttachedOrWirelessConnected;
                this.UpdateBatteryControl(InfoHelper.BatteryInfo);
                this.UpdateConnectionType(InfoHelper.WirelessStatus);
                ModuleOnNavigatedInit();
            }
        }

        protected virtual void WirelessStatusChange(object sender, object msg)
        {
            // BeginInvoke queues the work on the UI dispatcher and returns without waiting for it.
            Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
            {
                var wirelessinfo = msg as WirelessInfo;
                // A null or non-WirelessInfo message counts as disconnected. The connection type
                // is taken from the message before the status refresh, and the battery values from
                // the helper after it.
                WarningViewVisibility = wirelessinfo == null || !wirelessinfo.IsConnected;
                this.UpdateConnectionType(wirelessinfo);
                await InfoHelper.UpdateDeviceStatus();
                this.UpdateBatteryControl(InfoHelper.BatteryInfo);
            }));
        }

        protected virtual void BatteryStatusChange(object sender, object msg)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // When msg is not a BatteryInfo, the as-cast yields null and UpdateBatteryControl
                // leaves everything unchanged.
                this.UpdateBatteryControl(msg as BatteryInfo);
            }));

        }

        public virtual void UpdateBatteryControl(BatteryInfo batteryInfo)
        {
            if (batteryInfo == null)
            {
                return;
            }

            // The loop counts the enum down from Non_Charging_100 until its integer value drops
            // below 0. Each step's threshold is that value times 20, and the first threshold at or
            // below BatteryLevel wins. For example, a level of 73 skips every step whose threshold
            // is above 73 and stops at the one whose value is 3, showing "60%". A level below 0
            // matches no step, so nothing changes.
            for (var enumBatteryLevel = BatteryStatus.Non_Charging_100; (int)enumBatteryLevel >= 0; enumBatteryLevel--)
            {
                var levelnum = (int)enumBatteryLevel * 20;
                if (batteryInfo.BatteryLevel >= levelnum)
                {
                    BatteryVM.CurrentBatteryLevel = levelnum.ToString() + "%";
                    // While charging, the status shows Charinging but the percentage text still
                    // shows the matched step.
                    if (batteryInfo.ChargingStatus == Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.ChargingStatus.NO_CHARGING)
                    {
                        BatteryVM.CurrentBatteryStatus = enumBatteryLevel;
                    }
                    else
                    {
                        BatteryVM.CurrentBatteryStatus = BatteryStatus.Charinging;
                    }
                    break;
                }
            }
        }

        public virtual void UpdateConnectionType(WirelessInfo wirelessInfo)
        {
            // A missing wireless report is shown as a wired connection.
            if(wirelessInfo == null)
                BatteryVM.CurrentConnectionType = ConnectionType.Wired;
            else
                BatteryVM.CurrentConnectionType = wirelessInfo.IsConnected ? ConnectionType.Wireless : ConnectionType.Wired;
        }

        public virtual void ModuleOnNavigatedInit()
        {

        }
        #region Prism
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Prism reuses this instance for every navigation to the view.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Report events stay unregistered until OnNavigatedTo registers them again after its
            // status refresh.
            InfoHelper.UnRegisterEvents();
        }

        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (BatteryVM == null)
            {
                this.Initialize();
            }

            // The status is refreshed before events are registered and before the warning and
            // battery fields are set from it.
            await InfoHelper.UpdateDeviceStatus();

            InfoHelper.RegisterEvents();
      
            WarningViewVisibility = !InfoHelper.IsPhysicalAttachedOrWirelessConnected;
            this.UpdateBatteryControl(InfoHelper.BatteryInfo);
            this.UpdateConnectionType(InfoHelper.WirelessStatus);
            ModuleOnNavigatedInit();
            // A new GUID per visit ties the analytics view event to the logger event.
            var trackId = Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.TrackView(trackId, GaConstants.ScreenNamePower);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackId}, ViewData={GaConstants.ScreenNamePower}");
        }

        #endregion
    }
}
