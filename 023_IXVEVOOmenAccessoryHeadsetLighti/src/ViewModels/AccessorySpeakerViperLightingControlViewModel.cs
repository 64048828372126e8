/*
 * Speaker lighting page logic for the Viper speaker, also the parent of the Pharah headset page.
 * InitializeViewModel installs the speaker lighting model and wires one reset button and one
 * shared animation object into both the static and animation controls. The navigation and
 * device-change handlers keep the model's HID index and the warning view in step with InfoHelper's
 * connection state. Reset and Apply write settings to device flash, but only while the default
 * profile is active.
 */
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;

using IXVEVO.Omen.AccessoryHeadsetLightingModule.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.MessageHook.Struct;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting;
using static IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using Prism.Regions;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using ProfileManager = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService.ProfileManager;

namespace IXVEVO.Omen.AccessoryHeadsetLightingModule.ViewModels
{
    /// <summary>
    ///     插入 <see cref="AccessorySpeakerViperLightingControlViewModel" /> class. The most our used UI.
    /// </summary>
    public class AccessorySpeakerViperLightingControlViewModel : BaseMainViewModel
    {
        public AccessorySpeakerViperLightingControlViewModel(IAnalyticsService analyticsService)
            : base(analyticsService)
        {
            // The light-studio context is named "Viper" and routes changes to
            // BasicLightingCallback; the Pharah page gets the same name, because it runs this
            // constructor.
            this.LightStudioDataContext = new OmenLightStudioDataContext("Viper", this.BasicLightingCallback);
        }

        /// <summary>
        /// Use this to init data of the Page (when user back this page, the method would execute again), including: content控件
        /// </summary>
        public override void InitializeViewModel()
        {
            // The speaker model replaces the headset one; the casts to
            // IAccessorySpeakerLightingControlModel in the click handlers depend on this
            // assignment.
            this._accModel = new AccessorySpeakerLightingControlModel();
            base.InitializeViewModel();
            // For Speaker UI:=======================
            this.BrightnessDataContext.BrightnessVisible = true;
            // The same ResetButton instance goes to the common buttons and to both mode controls,
            // so enabling it here enables it everywhere it is shown.
            this.CommonButtonDataContext.ResetButton.MenuEnabled = true;
            this.ModeControl.StaticControl.ResetToDefault = this.CommonButtonDataContext.ResetButton;

            // ANIMATE RELATED
            this.ModeControl.AnimationControl.ResetToDefault = this.CommonButtonDataContext.ResetButton;
            // Animation brightness will be same with static now.
            this.ModeControl.AnimationControl.GUIAnimation = new BaseGUILightingAnimation();
            this.ModeControl.AnimationControl.GUIAnimation.AnimationVisibility = true;
            this.ModeControl.AnimationControl.GUIAnimation.AnimationColorList = new List<string>();
            // Derived once from the BrightnessLevel current at initialization; nothing in this
            // class recomputes it when the level changes later.
            this.ModeControl.AnimationControl.GUIAnimation.AnimationBrightness =
                this.GetGUIAnimationBrightness(this.BrightnessDataContext.BrightnessLevel);
            // The static and animation controls now hold one GUIAnimation object, so a change made
            // through either is seen by the other.
            this.ModeControl.StaticControl.GUIAnimation = this.ModeControl.AnimationControl.GUIAnimation;
        }

        protected override void InitializeHeadsetInfo()
        {
            this.HeadsetType = OMENHeadsets.OrisaSpeakers;
            // CompareString "mi_02" picks the interface to use, as "mi_03" does on the Pharah
            // page. The VID matches the "03F0" string checked in DeviceChangeEventHandler.
            this._accModel.Initialize(new HeadsetInformation()
            {
                HeadsetType = this.HeadsetType,
                PID = 0x3E41,
                VID = 0x3F0,
                CompareString = "mi_02"
            });
        }

        public override IMenuItem PicHeadSet
        {
            get
            {
                if (_picHeadSet == null)
                {
                    _picHeadSet = new MenuItem() { MenuImage = "/IXVEVO.Omen.AccessoryHeadsetLightingModule;component/Assets/img_viper@3x.png" , BadgeImage = "/IXVEVO.Omen.AccessoryHeadsetLightingModule;component/Assets/img_orisa_background@3x.png" };
                }
                return _picHeadSet;
            }
        }

        protected override ObservableCollection<IMenuItem> GetLightingModeCollection()
        {
            // All three entries share one command, style and group name, so MenuData is what tells
            // them apart; it holds the enum name, such as "Animation". The list order is Static,
            // Animation, Off. The "as Style" casts yield null when the resource is not a Style.
            string groudName = this.GetLightingModeGroupName();
            return new ObservableCollection<IMenuItem>
          {
              new MenuItem
              {
                  MenuName = Properties.Resources.Text_Static,
                  MenuCommand = this.ModeMenuClickCommand,
                  MenuData = HeadsetLightingModesEnum.Static.ToString(),
                  MenuStyle =
                      Application.Current.Resources["ChassisLightingModeMenuButtonStyle"]
                          as Style,
                  MenuGroupName = groudName
              },
              new MenuItem
              {
                  MenuName = Properties.Resources.Text_Animation,
                  MenuCommand = this.ModeMenuClickCommand,
                  MenuData = HeadsetLightingModesEnum.Animation.ToString(),
                  MenuStyle =
                      Application.Current.Resources["ChassisLightingModeMenuButtonStyle"]
                          as Style,
                  MenuGroupName = groudName
              },
              new MenuItem
              {
                  MenuName = Properties.Resources.Text_Off,
                  MenuCommand = this.ModeMenuClickCommand,
                  MenuData = HeadsetLightingModesEnum.Off.ToString(),
                  MenuStyle =
                      Application.Current.Resources["ChassisLightingModeMenuButtonStyle"]
                          as Style,
                  MenuGroupName = groudName
              }
          };
        }

        protected override bool GetModeIsSupportPreview()
        {
            return false;
        }

        protected override string GetGAModuleName()
        {
            return GaConstants.AccessorySpeakerViperModuleName;
        }

        protected override string GetGACategoryName()
        {
            return GaConstants.CategorySpeaker;
        }

        protected override void OnResetBtnClick(string obj)
        {
            // The base reset runs first, so the values written to flash are the reset ones; under
            // a non-default profile nothing is written.
            base.OnResetBtnClick(obj);
            if (ProfileManager.Instance.CurrentProfile.IsDefault)
            {
                ((IAccessorySpeakerLightingControlModel)_accModel).StoreToFlash();
            }
        }

        protected override void OnCommonBtnClick(string obj)
        {
            base.OnCommonBtnClick(obj);
            // Only the Apply action writes to flash, and only under the default profile; other
            // common actions run just the base handler.
            if (obj.Equals(CommonButtonActions.Apply.ToString()) && ProfileManager.Instance.CurrentProfile.IsDefault)
            {
                ((IAccessorySpeakerLightingControlModel)_accModel).StoreToFlash();
            }
        }
        protected override async void DeviceChangeEventHandler(DeviceChangeEventObject obj)
        {
            // Three filters must all pass: the VID string equals "03F0" ignoring case, the PID is
            // a key in DeviceModel.PidTable, and that PID maps to the current model's accessory
            // type. Any other event returns without reaching the base handler.
            if (String.Compare(obj.Vid, "03F0", StringComparison.OrdinalIgnoreCase) == 0
                && DeviceModel.PidTable.ContainsKey(obj.Pid) &&
                DeviceModel.PidTable[obj.Pid] == this._accModel.GetHeadsetType())
            {
                var header = (DEV_BROADCAST_DEVICEINTERFACE)obj.Payload.Object;
                // The payload is cast to a device-interface broadcast header. Only notifications
                // whose interface class GUID, compared as a string ignoring case, equals this
                // fixed value go on.
                if (header.dbcc_classguid.ToString().Equals("6994AD04-93EF-11D0-A3CC-00A0C9223196", StringComparison.CurrentCultureIgnoreCase))
                {
                    // For Pharah, we only care about second audio device.
                    if (this._accModel.GetHeadsetType() != AccessoryEnums.AccessoryType.Speaker_Viper &&
                        !header.dbcc_name.Contains("MicIn00Wave") && !header.dbcc_name.Contains("HeadSetIn00Wave"))
                    {
                        // For any model type other than Speaker_Viper, an interface whose name
                        // contains neither "MicIn00Wave" nor "HeadSetIn00Wave" is dropped here; a
                        // Viper speaker skips this name check.
                        return;
                    }
                    // Status is refreshed before the handle is read, so HIDIndex and the warning
                    // reflect the device state after this change.
                    await InfoHelper.UpdateDeviceStatus();
                    this._accModel.HeadseInfo.HIDIndex = InfoHelper.Handle;
                    this.WarningViewVisibility = !InfoHelper.IsPhysicalAttachedOrWirelessConnected;
                    if (!InfoHelper.IsPhysicalAttachedOrWirelessConnected)
                    {
                        // When the device is gone, the whole GUI, not just the current mode, is
                        // reset to defaults before the base handler runs.
                        this.InitilizeDefaultGUI(updateCurrentModeOnly: false);
                    }
                    base.DeviceChangeEventHandler(obj);
                }
            }
        }

        public override async void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Because the method is async void, the base navigation runs only after the status
            // refresh completes and sees the updated HIDIndex; the caller does not wait for it.
            await InfoHelper.UpdateDeviceStatus();
            this._accModel.HeadseInfo.HIDIndex = InfoHelper.Handle;
            // Events registered on each visit are unregistered in OnNavigatedFrom.
            InfoHelper.RegisterEvents();
            this.WarningViewVisibility = !InfoHelper.IsPhysicalAttachedOrWirelessConnected;

            base.OnNavigatedTo(navigationContext);
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            InfoHelper.UnRegisterEvents();

            base.OnNavigatedFrom(navigationContext);
        }
    }
}
