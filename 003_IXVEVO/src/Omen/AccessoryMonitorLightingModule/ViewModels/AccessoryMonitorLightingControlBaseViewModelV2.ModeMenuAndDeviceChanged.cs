using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Models;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Properties;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.Device;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using Prism.Commands;
using Prism.Regions;


namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels
{
    public partial class AccessoryMonitorLightingControlBaseViewModelV2 : AccessoryMonitorBaseViewModel, IOmenWindowEventAware
    {
        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Only zones in animation mode have a running animation to stop; other modes are left
            // as they are.
            foreach (var item in LightingInfoDataSet.Values)
            {
                if (item.AppliedMode == LightingMode.Animation)
                {
                    item.StopAnimation();
                }
            }

            //手機預覽停止動畫
            _previewHelper.StopPreviewAnimation();

            // Unsubscribes before the regions are cleared, so lighting events arriving after
            // leaving the page no longer reach this view model.
            EventSubscribeHelper.Unsubscribe(AccessoryMonitorLightingEvents.Instance, ReceivedLightingInfoCommand);

            //清空燈光設定子畫面內容
            _regionManager.RequestNavigate(_lightingRegion, string.Empty);
            _regionManager.RequestNavigate("MonitorStaticColorPickerRegion", string.Empty);
            // Navigating to an empty view name does not remove views already loaded, so the region
            // is emptied explicitly.
            _regionManager.Regions[_lightingRegion].RemoveAll();
            base.OnNavigatedFrom(navigationContext);
        }

        /// <summary>
        /// 初始化燈光資料
        /// </summary>
        protected virtual void InitialLightingData()
        {
            // The control list is built per product before the per-zone defaults are filled in.
            InitiallightingControlList(_displayProduct);

            foreach (var zoneData in LightingInfoDataSet)
            {
                foreach (LightingMode mode in Enum.GetValues(typeof(LightingMode)))
                {
                    // The enum's default value holds no lighting info and is skipped.
                    if (mode == default(LightingMode))
                    {
                        continue;
                    }

                    // Each zone gets its own clone of the defaults, so editing one zone leaves the
                    // others and the model defaults unchanged. Add throws if a mode is already
                    // present in the dictionary.
                    zoneData.Value.AppliedLightingInfo.Add(mode, _model.GetDefaultLightingInfo()[mode].Clone() as AccessoryMonitorLightingInfo);
                }
            }
        }

        /// <summary>
        /// 初始化OLS的DataContext
        /// </summary>
        protected virtual void InitialLightStudioDataContext()
        {
            LightStudioDataContext = new OmenLightStudioDataContext(LightingType, BackFromOLSCallback);
        }

        /// <summary>
        /// 取得模式列表Items
        /// </summary>
        /// <returns></returns>
        protected virtual ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            var menuCollection = new ObservableCollection<IMenuItem>();
            string groupName = "MonitorModeMenu";

            // Static is checked at first and shares a group name with the other items, so only one
            // mode shows as checked at a time.
            MenuItem menuItemStatic = new MenuItem
            {
                MenuName = Resources.Text_Static,
                MenuCommand = this.ModeMenuClickCommand,
                MenuData = LightingMode.Static.ToString(),
                MenuStyle =
                    Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                MenuGroupName = groupName,
                MenuChecked = true
            };

            MenuItem menuItemAnimation = new MenuItem
            {
                MenuName = Resources.Text_Animation,
                MenuCommand = this.ModeMenuClickCommand,
                MenuData = LightingMode.Animation.ToString(),
                MenuStyle =
                    Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                MenuGroupName = groupName
            };

            MenuItem menuItemTaskLight = new MenuItem
            {
                MenuName = Resources.Text_TaskLight,
                MenuCommand = this.ModeMenuClickCommand,
                MenuData = LightingMode.TaskLight.ToString(),
                MenuStyle =
                    Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                MenuGroupName = groupName
            };

            MenuItem menuItemOff = new MenuItem
            {
                MenuName = Resources.Text_Off,
                MenuCommand = this.ModeMenuClickCommand,
                MenuData = LightingMode.Off.ToString(),
                MenuStyle =
                    Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                MenuGroupName = groupName
            };

            // The order added here is the order the modes appear in the menu.
            menuCollection.Add(menuItemStatic);
            menuCollection.Add(menuItemAnimation);
            menuCollection.Add(menuItemTaskLight);
            menuCollection.Add(menuItemOff);

            return menuCollection;
        }

        /// <summary>
        /// 模式列表Click
        /// </summary>
        protected async virtual Task ModeMenuClick(string obj)
        {
            var data = (LightingMode)Enum.Parse(typeof(LightingMode), obj);

            // Clicking the mode already shown does nothing, so the editor is not navigated again.
            if (AppliedMode == data)
            {
                return;
            }

            // Without profile support, an open on-screen menu blocks the mode switch and the
            // current mode's settings are re-sent unchanged.
            if (!_model.ProfileSupport && _model.OSDOpenCheckSupport && CheckIsOSDOpen())
            {
                RefreshSetting(AppliedLightingInfo[AppliedMode].Clone() as AccessoryMonitorLightingInfo, _model.GetApplyAllZonesReg(), false);
                return;
            }

            // AppliedMode is set before ReceivedLightingInfo runs, since that method drops info
            // whose mode differs from AppliedMode.
            AppliedMode = data;

            // The editor for the new mode is opened with that mode's stored data before the data
            // is applied to the zones.
            _regionManager.RequestNavigate(_lightingRegion, _lightingControlList[data], new NavigationParameters { { "LightingData", AppliedLightingInfo[AppliedMode].Data } });
            // isModeChange is passed as true so the on-screen-menu refresh path knows this came
            // from a mode switch.
            await ReceivedLightingInfo(AppliedLightingInfo[AppliedMode], true);
        }

        /// <summary>
        /// 改動裝置
        /// </summary>
        /// <param name="obj"></param>
        protected override async void DeviceSelectionChanged(ComboBoxMenuItem obj)
        {
            // Selection changes are ignored while the device selector is hidden.
            if (!DeviceSelectionVisible)
            {
                return;
            }

            base.DeviceSelectionChanged(obj);
            await DoRetryDeviceSelectionChanged(obj);
        }

        public override async Task DoRetryDeviceSelectionChanged(ComboBoxMenuItem obj)
        {
            await Task.CompletedTask;
            return;
        }

        protected override async void DeviceChanged(DeviceChangeEventObject obj)
        {
            base.DeviceChanged(obj);

            // Lighting data is rebuilt for the new device before the applied info is pushed to the
            // zones and the preview.
            InitialLightingData();

            await ReceivedLightingInfo(AppliedLightingInfo[AppliedMode]);

            _previewHelper.EmitHandler();
        }

#if S7002_LIGHTING_CORE
        // Built once from V2.ApplyLightingInfo (see the project file): this copy reads LightingData/KeyData, a model no part holds.
        protected virtual async Task ReceivedLightingInfo(AccessoryMonitorLightingInfo info,bool isModeChange = false)
        {
            // Drops the incoming info while any emit or receive is still pending, so data arriving
            // mid-transfer is ignored rather than queued.
            if (EmitCount > 0 || ReceiveCount > 0)
            {
                return;
            }

            // Data for another device or for a mode other than the one shown is discarded, so a
            // stale reply cannot overwrite the current mode's editor.
            if (_displayProduct != info.Data.Device ||
                AppliedMode != info.Data.Mode)
            {
                return;
            }

            // With profile support and the on-screen menu open, the stored info is refreshed from
            // the incoming data and used in its place for the zone loop below.
            if (_model.ProfileSupport && _model.OSDOpenCheckSupport &&
                CheckIsOSDOpen())
            {
                AppliedLightingInfo[AppliedMode].RefreshSetting(LightingType,info.Data.Mode,_model.GetApplyAllZonesReg(),isModeChange,info);
                info = AppliedLightingInfo[AppliedMode];
            }

            foreach (var zonKeyData in LightingInfoDataSet.Keys)
            {
                // Every zone key must appear in the incoming KeyData; a missing zone asserts in
                // debug builds and is skipped in release builds.
                var matchFatherData = info.Data.KeyData.Find(x => x.Operator == zonKeyData);
                if (matchFatherData == null)
                {
                    Debug.Assert(false);
                    continue;
                }

                var currentKeyData = LightingInfoDataSet[zonKeyData].AppliedLightingInfo[info.Data.Mode];

                //這顆現在沒有被套用效果，直接套這次送來的info
                if (!LightingInfoDataSet[zonKeyData].IsEffect)
                {
                    var clone = info.Data.Clone() as LightingData;

                    currentKeyData.Update(clone, null, clone.KeyData.First(x => x.Operator == zonKeyData), finish: true);
                    continue;
                }

                //如果這次送來的mode跟現在的zone data的mode一樣，就用這次的info更新該zone data
                //es. Animation mode跳轉下個zone而動畫播放中就要直接延用
                if (LightingInfoDataSet[zonKeyData].AppliedMode == info.Data.Mode && info.Data.Mode == LightingMode.Animation )
                {
                    //先拿到clone data
                    var clone = info.Data.Clone() as LightingData;

                    // Builds a copy holding only this zone's KeyData, so the update touches this
                    // zone and a running animation on it carries on instead of restarting.
                    LightingData dataWithTargetZoneData = new LightingData
                    {
                        Device = clone.Device,
                        IsSupportOmenKey = clone.IsSupportOmenKey,
                        IsSupportFrontAndRearZone = clone.IsSupportFrontAndRearZone,
                        IsSupportSeparateZone =clone.IsSupportSeparateZone,
                        EffectSpeed = clone.EffectSpeed,
                        Brightness =  clone.Brightness,
                        IsWithAC =  clone.IsWithAC,
                        Mode = clone.Mode,
                        TargetZone = clone.TargetZone,
                        KeyData = new List<KeyData>
                        {
                            //拿zone對應的keydata塞給他，就不用自己去cone的當下的info中拿了
                            clone.KeyData.First(x => x.Operator == zonKeyData)
                 }
                    };
                              

                        var cloneAndModeZoneInfo = new AccessoryMonitorLightingInfo(dataWithTargetZoneData);

                        currentKeyData.Update(cloneAndModeZoneInfo.Data, null, dataWithTargetZoneData.KeyData.First(x => x.Operator == zonKeyData), finish: true);
                }
            }
        }
#endif
    }
}
