/*
 * Adds two things to the Turbulence monitor lighting view: a brightness control and an on-screen
 * preview of the lighting. Brightness is read from the model on navigation, on device selection
 * and on device change. UpdateBrightnessBinding loads the value into the property with
 * _canSetBrightness cleared, so a loaded value is never written back. The preview helper plays an
 * animation for animation data, and the preview is stopped before each new lighting info arrives,
 * when the window is minimized and on navigation away. It is restarted when the window is restored
 * while in Animation mode.
 */
using IXVEVO.Omen.AccessoryMonitorLightingModule.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Regions;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels
{
    public class TurbulenceLightingControlViewModel : AccessoryMonitorLightingControlBaseViewModel, IOmenWindowEventAware
    {
        /// <summary>
        /// Built with UpdatePreviewAnimation as its callback, so the helper drives
        /// LightingRectColor through that method.
        /// </summary>
        protected MonitorLightingPreviewHelper _previewHelper;

        protected BrightnessLevel _brightnessLevel;

        /// <summary>
        /// A one-shot suppress flag. While it is false, the next brightness set updates only the
        /// binding and skips the device write.
        /// </summary>
        protected bool _canSetBrightness;

        public virtual BrightnessLevel BrightnessLevel
        {
            get => _brightnessLevel;
            set
            {
                // SetProperty's result is not checked, so the device write and the button refresh
                // below run even when the value is unchanged.
                SetProperty(ref _brightnessLevel, value);

                if (_canSetBrightness)
                {
                    (_model as dynamic).SetLEDBrightness(_brightnessLevel, _currentZone);
                }

                // The flag is re-armed after every set. For example, UpdateBrightnessBinding(High)
                // stores High without a write, and a later user choice of Low does write Low.
                _canSetBrightness = true;

                ShowCommonButton();
            }
        }

        public TurbulenceLightingControlViewModel(IRegionManager regionManager, IAnalyticsService analyticsService) : base(regionManager, analyticsService)
        {
            _moduleName = GaConstants.ModuleNameTurbulence;

            _lightingRegion = "TurbulenceLightingRegion";

            _previewHelper = new MonitorLightingPreviewHelper(UpdatePreviewAnimation);
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);

            // The model is used through dynamic, so GetLEDBrightness is resolved at run time
            // against the current zone.
            UpdateBrightnessBinding((_model as dynamic).GetLEDBrightness(_currentZone));
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Stopping the preview before leaving the view keeps the animation from running while
            // the view is not shown.
            _previewHelper.StopPreviewAnimation();

            base.OnNavigatedFrom(navigationContext);
        }

        #region IOmenWindowEventAware
        public bool IsBlockWindowClose(OmenWindowCloseArgs args)
        {
            // Window close is never blocked by this view.
            return false;
        }

        public virtual void WindowStateChange(WindowState state)
        {
            // Window state changes matter only in Animation mode, because only that mode runs a
            // preview.
            if (CurrentMode != LightingMode.Animation)
            {
                return;
            }

            switch (state)
            {
                case WindowState.Normal:

                    // On restore, the preview resumes only if the current mode's data is
                    // AnimationInfo. Otherwise nothing is started.
                    if (!(CurrentLightingInfo[CurrentMode].Data is AnimationInfo animationInfo))
                    {
                        return;
                    }

                    _previewHelper.StartPreviewAnimation(animationInfo.Effect, LightingRectColor);
                    break;

                case WindowState.Minimized:
                    _previewHelper.StopPreviewAnimation();
                    break;
            }
        }
        #endregion

        #region Override
        protected override async Task ReceivedLightingInfo(AccessoryMonitorLightingInfo info, bool isModeChange = false)
        {
            // The preview is stopped first so a new colour or effect never runs on top of the
            // previous animation.
            _previewHelper.StopPreviewAnimation();

            var data = info.Data;
            // The branch is chosen by the runtime type name. Data of any other type changes no
            // preview.
            switch (data.GetType().Name)
            {
                case nameof(ColorDataInfo):
                    var colorData = info.Data as ColorDataInfo;

                    LightingRectColor = new SolidColorBrush(colorData.GetColor());
                    break;

                case nameof(AnimationInfo):

                    if (!(info.Data is AnimationInfo animationInfo))
                    {
                        return;
                    }

                    _previewHelper.StartPreviewAnimation(animationInfo.Effect, LightingRectColor);
                    break;
            }

            // The base always receives false for isModeChange, whatever value this call was given.
            await base.ReceivedLightingInfo(info, false);
        }

        protected override async Task CommonButtonClick(object obj)
        {
            // Enum.Parse throws if obj's text is not a CommonButtonAction name.
            var action = (CommonButtonAction)Enum.Parse(typeof(CommonButtonAction), obj.ToString());

            switch (action)
            {
                case CommonButtonAction.BrightnessMax:
                    // The value goes through UpdateBrightnessBinding, so this setter skips the
                    // device write for High. The base handler then runs for every action.
                    UpdateBrightnessBinding(BrightnessLevel.High);
                    break;
            }

            await base.CommonButtonClick(obj);
        }

        protected override void ShowCommonButton()
        {
            base.ShowCommonButton();

            // The brightness control is enabled in every mode except Off.
            BrightnessChangeEnable = CurrentMode != LightingMode.Off;
        }

        protected virtual void UpdatePreviewAnimation(AnimationEffect effect, SolidColorBrush previewColor)
        {
            LightingRectColor = previewColor;

            switch (effect)
            {
                case AnimationEffect.Random:

                    // The preview colour is assigned first. Random and Fade attach an opacity
                    // animation to it, and any other effect leaves the brush static. Compose adds
                    // the new animation to any opacity animation already running rather than
                    // replacing it.
                    LightingRectColor.BeginAnimation(
                        SolidColorBrush.OpacityProperty,
                        _previewHelper.AnimationRandomColor,
                        HandoffBehavior.Compose);
                    break;

                case AnimationEffect.Fade:

                    LightingRectColor.BeginAnimation(
                        SolidColorBrush.OpacityProperty,
                        _previewHelper.AnimationFade,
                        HandoffBehavior.Compose);
                    break;
            }
        }
        #endregion

        protected void UpdateBrightnessBinding(BrightnessLevel level)
        {
            // Clearing the flag makes the assignment below update only the binding.
            _canSetBrightness = false;

            BrightnessLevel = level;
        }

        #region Menu Item Property
        protected override void DeviceSelectionChanged(ComboBoxMenuItem obj)
        {
            base.DeviceSelectionChanged(obj);

            // The newly selected device's brightness is reloaded without writing it back.
            UpdateBrightnessBinding((_model as dynamic).GetLEDBrightness(_currentZone));
        }
        #endregion

        #region Main Product
        protected override void DeviceChanged(DeviceChangeEventObject obj)
        {
            // Events that are not for a display, or for a display whose accessory is not attached,
            // are logged and stop here, so the base is never called for them.
            if (obj.Type != Core.Common.MessageHook.Enums.DeviceType.Display ||
                !DeviceModel.Instance.IsAccessoryAttached(DisplayProductConvertAccessoryType(_displayProduct)))
            {
                this.LogInfo($"Not a display device or not found attached");

                return;
            }

            base.DeviceChanged(obj);

            // Brightness is refreshed only while this view is active.
            if (IsActive)
            {
                UpdateBrightnessBinding((_model as dynamic).GetLEDBrightness(_currentZone));
            }
        }
        #endregion
    }
}
