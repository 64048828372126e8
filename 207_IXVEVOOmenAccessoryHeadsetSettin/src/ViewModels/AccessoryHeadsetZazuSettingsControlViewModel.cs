/*
 * Zazu headset settings view model, built directly on BindableBase rather than the shared base
 * used for Pharah. The constructor reads headset data into _userData, then builds the header, a
 * single beep on/off checkbox seeded from that data, and the reset button, and finally subscribes
 * to device-change broadcasts. InitializeHeadsetInfo has to run before GetSettingsCollection
 * because the checkbox state is read from _userData. Checkbox toggles flow through CheckedCommand
 * to CheckBoxCheck, which parses the item's MenuData into a HeadsetSettings value and passes it
 * with the checked state to the model. Reset marks every setting checked, pushes each one to the
 * model and tracks an analytics event. When Zazu is attached at a device change, the data is
 * re-read and the checkbox is refreshed.
 */
using IXVEVO.Omen.AccessoryHeadsetSettingsModule.Enums;
using IXVEVO.Omen.AccessoryHeadsetSettingsModule.Models;
using IXVEVO.Omen.AccessoryHeadsetSettingsModule.Properties;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System.Collections.ObjectModel;
using System.Windows;

using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

using System;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;
using System.Windows.Threading;

namespace IXVEVO.Omen.AccessoryHeadsetSettingsModule.ViewModels
{
    public class AccessoryHeadsetZazuSettingsControlViewModel : BindableBase, IViewModelBase, INavigationAware
    {

        /// <summary>
        /// Used in DoRestore to build the custom dimensions for a single tracking call.
        /// </summary>
        private readonly IAnalyticsService _analyticsService;
        #region Fields

        private IAccessoryHeadsetSettingsControlModel _model;
        private DelegateCommand<string> _commonButtonCommand;
        private DelegateCommand<object> _checkedCommand;
        /// <summary>
        /// Latest headset data returned by the model. It is replaced on every InitializeHeadsetInfo
        /// call and read when the checkbox is built or refreshed.
        /// </summary>
        private BoomMicHIDData _userData;
        private HeadsetInformation _headsetInfo;
        #endregion

        #region Properties
        public string BackgroundImage { get; }
        public ObservableCollection<IMenuItem> TopNavMenuCollection { get; set; }
        public IMenuItem ModuleHeader { get; set; }
        public string ModeMenuLabel { get; set; }
        public ObservableCollection<IMenuItem> ModeMenuCollection { get; set; }

        /// <summary>
        /// Expression-bodied, so each read builds a new MenuItem; the constructor reads it once
        /// into ModuleHeader. The "as Style" cast yields null when the resource is not a Style.
        /// </summary>
        public IMenuItem ModuleHeaderItem =>
            new MenuItem
            {
                MenuName = Resources.Text_Settings,
                MenuStyle = Application.Current.Resources["SystemMenuButtonStyle"] as Style
            };

        public IMenuItem ResetButton { get; set; }
        public ObservableCollection<IMenuItem> CommonButtonCollection { get; set; }
        public ObservableCollection<IMenuItem> SettingsCollection { get; set; }

        /// <summary>
        /// Both commands are created lazily on first access and the same instance is reused
        /// afterwards.
        /// </summary>
        public DelegateCommand<object> CheckedCommand => _checkedCommand ?? (_checkedCommand = new DelegateCommand<object>(CheckBoxCheck));
        public DelegateCommand<string> CommonButtonCommand => _commonButtonCommand ?? (_commonButtonCommand = new DelegateCommand<string>(CommonButtonClick));
        #endregion

        #region return default item
        private MenuItem GetMenuItem(string name, DelegateCommand<string> command, string data, Style style, string group, bool visibility = true, bool enable = true)
        {
            return new MenuItem()
            {
                MenuName = name,
                MenuCommand = command,
                MenuData = data,
                MenuStyle = style,
                MenuGroupName = group,
                MenuVisibility = visibility,
                MenuEnabled = enable
            };
        }

        #endregion

        #region common button
        private void CommonButtonClick(string obj)
        {
            // Enum.Parse is case-sensitive and throws ArgumentException for a string that names no
            // CommonButtonAction. The command data is produced by the enum's ToString, so those
            // values parse back correctly.
            var commonButtonAction = (CommonButtonAction)Enum.Parse(typeof(CommonButtonAction), obj);
            switch (commonButtonAction)
            {
                // ResetToDefault is the only case that performs work.
                case CommonButtonAction.ResetToDefault:
                    {
                        DoRestore();
                    }
                    break;
                case CommonButtonAction.Apply:
                    break;
                case CommonButtonAction.Ok:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Restoring means turning every setting on. With the single beep item, the reset sends
        /// BeepOnOff = true to the model.
        /// </summary>
        private void DoRestore()
        {
            // reset model data and update view components
            foreach (IMenuItem item in this.SettingsCollection)
            {
                // MenuChecked is set before CheckBoxCheck because that method sends the item's
                // current checked state to the model.
                item.MenuChecked = true;
                CheckBoxCheck(item);
            }

            // Track analytics event
            var customDimensions = new CustomDimensionsForSingleCall(_analyticsService);
            // The module-name dimension applies only to this one tracking call, not to later
            // events.
            customDimensions.AddCustomDimensionToSingleCall(
                new CustomDimension(
                    GaConstants.Cd19_ModuleName,
                    GaConstants.AccessoryHeadsetAudioLabZazuModuleName,
                    false));
            // The event is tracked with the label "N/A" and the value 0.
            CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(GaConstants.CategoryHeadset, GaConstants.ActionResetToDefaultClicked,
                "N/A", 0, customDimensions);
        }

        private void CheckBoxCheck(object obj)
        {
            // Any parameter that is not an IMenuItem, null included, is ignored and nothing is
            // sent to the model.
            IMenuItem Item = obj as IMenuItem;
            if (Item != null)
            {
                // MenuData must name a HeadsetSettings member. GetSettingsCollection stores
                // "BeepOnOff", which parses to HeadsetSettings.BeepOnOff.
                var headsetSettings = (HeadsetSettings)Enum.Parse(typeof(HeadsetSettings), Item.MenuData);
                // The returned call is not awaited, so this method returns before the model
                // finishes the write.
                _model.SetHeadsetMicAsync(headsetSettings, Item.MenuChecked);
            }
        }
        #endregion

        private void DeviceChangeEventHandler(DeviceChangeEventObject obj)
        {
            // Any device-change broadcast triggers the refresh while Zazu is attached; the
            // broadcast contents are not inspected.
            if (DeviceModel.Instance.IsAccessoryAttached(Core.Model.Device.Models.AccessoryEnums.AccessoryType.Headset_Zazu))
            {
                // The re-read and UI update are queued on the dispatcher rather than run inline in
                // the broadcast handler.
                Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                {
                    InitializeHeadsetInfo();
                    // Update UI
                    foreach (IMenuItem item in this.SettingsCollection)
                    {
                        // Every item receives the beep value. With only the beep checkbox present,
                        // this mirrors the headset's current beep state.
                        item.MenuChecked = _userData.MicBeepSoundONOFF;
                    }
                }));
            }
        }

        /// <summary>
        /// Reads _userData, so InitializeHeadsetInfo must already have run; the constructor keeps
        /// that order.
        /// </summary>
        public ObservableCollection<IMenuItem> GetSettingsCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                new MenuItem()
                {
                    MenuName = Resources.Text_Description,
                    MenuObjCommand = CheckedCommand,
                    MenuData = HeadsetSettings.BeepOnOff.ToString(),
                    MenuStyle = Utilities.ResourceDictionary["HeadsetSettingsCheckboxStyle"] as Style,
                    MenuChecked = _userData.MicBeepSoundONOFF
                }
            };
        }
        #region Location bar buttons
       
        /// <summary>
        /// The reset button is exposed through the ResetButton property, which is set here as a
        /// side effect. The returned collection is created empty and nothing is added to it.
        /// </summary>
        public ObservableCollection<IMenuItem> GetCommonButtonCollection()
        {
            var menus = new ObservableCollection<IMenuItem>();

            var resetStyle = Application.Current.Resources["StyleIntelOCButton"] as Style;
            ResetButton = GetMenuItem(name: Resources.Text_ResetToDefault,
                command: CommonButtonCommand,
                data: CommonButtonAction.ResetToDefault.ToString(),
                style: resetStyle,
                group: string.Empty);
            return menus;
        }
        #endregion

        /// <summary>
        /// The identity object is created only once, but the model is queried on every call, so
        /// each call refreshes _userData.
        /// </summary>
        protected virtual void InitializeHeadsetInfo()
        {
            if (_headsetInfo == null)
            {
                _headsetInfo = new HeadsetInformation
                {
                    HeadsetType = Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums.OMENHeadsets.Zazu,
                    PID = 12865,
                    VID = 1008,
                    CompareString = string.Empty
                };
            }
            _userData = _model.InitializeHeadsetInfo(_headsetInfo);
        }

        #region INavigationAware

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // A new id for each navigation links the analytics screen view and the logged activity
            // event.
            var passedInTrackId = Guid.NewGuid().ToString();

            ModuleAnalyticsBase.TrackViewWithTrackId(passedInTrackId, GaConstants.ScreenNameSetting);
            VSAppCenterLogger.Instance.SendEvent($"UIActivityEvent", $"TrackID={passedInTrackId}, " + "ViewData=Settings");


        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes Prism reuse this instance for every navigation request to this
            // view.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        #endregion

        #region constructor
        public AccessoryHeadsetZazuSettingsControlViewModel(IAccessoryHeadsetSettingsControlModel model, IAnalyticsService analyticsService)
        {
            _model = model;
            _analyticsService = analyticsService;
            // Must precede GetSettingsCollection so the checkbox is seeded with the headset's
            // actual beep state.
            InitializeHeadsetInfo();
            ModuleHeader = ModuleHeaderItem;
            BackgroundImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";
            SettingsCollection = GetSettingsCollection();
            CommonButtonCollection = GetCommonButtonCollection();
            // From this point, device changes re-read _userData and update the checkbox through
            // DeviceChangeEventHandler.
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChangeEventHandler);
        }
        #endregion
    }
}
