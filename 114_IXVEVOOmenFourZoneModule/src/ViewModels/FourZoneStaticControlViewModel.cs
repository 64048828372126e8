/*
 * Drives the Static-mode settings panel around _zoneColorInfo, which holds one brush per zone. The
 * array is filled from the zone buttons, from saved settings or from the static defaults.
 * RefreshColor pushes it back to the buttons and SetColor sends it to the keyboard. The
 * constructor also loads the colour picker labels, sliders and buttons from the model. With a
 * single zone group, entering Static mode or loading the picker sends a synthetic Zone1 click,
 * processed as if the user had clicked it.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.Model.Device;
using IXVEVO.Omen.FourZoneModule.Models;
using System;
using System.Windows.Media;

namespace IXVEVO.Omen.FourZoneModule.ViewModels
{
    public class FourZoneStaticControlViewModel : FourZoneBaseControlViewModel
    {
        /// <summary>
        /// Holds ZONE_NUM slots, one brush per zone; RestoreDefaultZoneColor copies into it using
        /// its own length.
        /// </summary>
        private SolidColorBrush[] _zoneColorInfo = new SolidColorBrush[FourZoneConsts.ZONE_NUM];

        public FourZoneStaticControlViewModel(IFourZoneModel fourZoneModel) : base(fourZoneModel, FourZoneConsts.FourZoneModeSetting.Static)
        {
            KeyboardBlankImage = _fourZoneModel.GetKeyboardBlankImage();
            SetZoneButtonGroupCollection();
            ColorPickerMenuLabel = _fourZoneModel.GetColorPickerMenuLabel();
            ColorPickerDesMenuLabel = _fourZoneModel.GetColorPickerDesMenuLabel();
            CommonButtonCollection = _fourZoneModel.GetStaticModeButtonCollection();
            ColorPickerCancelButton = _fourZoneModel.GetColorPickerCancelButton();
            ColorPickerBasicBtn = _fourZoneModel.GetColorPickerBasicBtn();
            ColorPickerAdvancedBtn = _fourZoneModel.GetColorPickerAdvBtn();
            ColorPickerBasicColorLabel = _fourZoneModel.GetColorPickerBasicColorLabel();
            ColorButtonCollection = _fourZoneModel.GetColorButtonCollection();
            BorderHeight = _fourZoneModel.GetSaticModeBroderHeight();
            BorderWidth = _fourZoneModel.GetSaticModeBroderWidth();
            LabelBright = _fourZoneModel.GetBrightLabel();
            LabelHue = _fourZoneModel.GetHueLabel();
            VisibilityBasic = _fourZoneModel.GetVisibilityBasic();
            HueThumbColor = _fourZoneModel.GetHueThumbColor();
            HueSliderImage = _fourZoneModel.GetHueSliderImage();
            BrightSliderImage = _fourZoneModel.GetBrightSliderImage();
            BrightThumbColor = _fourZoneModel.GetBrightThumbColor();
            BrightValue = _fourZoneModel.GetBrightValue();
            HueValue = _fourZoneModel.GetHueValue();
            FourZoneEvents<ZoneButtonEventObject>.Instance.Subscribe(LightingZoneButtonEventHandler);
            FourZoneEvents<ColorPickerClickObject>.Instance.Subscribe(ColorPickerColorButtonClick);
            FourZoneEvents<FourZoneConsts.FourZoneModeSetting>.Instance.Subscribe(ModeChange);
            FourZoneEvents<FourZoneConsts.ColorPicker>.Instance.Subscribe(ColorPickerSelChanged);
        }

        private void SetZoneButtonGroupCollection()
        {
            
            ZoneButtonGroupCollection = _fourZoneModel.GetZoneButtonGroupCollection(FourZoneConsts.FourZoneModeSetting.Static);
            // The model may return null; the array then keeps its initial null brushes until a
            // later refresh fills it.
            if (ZoneButtonGroupCollection != null)
            {
                // The array is passed by ref, so the called method may fill it or replace it.
                UpdateZoneColorInfo(ref _zoneColorInfo);
            }
        }

        protected override void ModeChange(FourZoneConsts.FourZoneModeSetting obj)
        {
            base.ModeChange(obj);
            if (_fourZoneModel.CurrentFourZoneModeSetting == FourZoneConsts.FourZoneModeSetting.Static)
            {
                // Entering Static mode re-applies the held brushes to the zone buttons.
                RestoreZoneColorInfo();
                var flag = obj != (FourZoneConsts.FourZoneModeSetting)FourZoneHelper.ReadDefaultModeFromStorage();
                // With only one zone group there is nothing to pick, so a Zone1 Click is passed to
                // LightingZoneButtonClickProcess.
                if (ZoneButtonGroupCollection?.Count == 1)
                {
                    FourZoneConsts.FourZoneGroup group = FourZoneConsts.FourZoneGroup.Zone1;
                    ZoneButtonEventObject data = new ZoneButtonEventObject { Type = FourZoneConsts.ZoneButtonEventType.Click, Data = group };
                  LightingZoneButtonClickProcess(data);
                }
                DisplayCommonButton(FourZoneConsts.CommonButtons.Apply, flag);
            }
        }

        public override void SendSetColorCMD()
        {
            if (WindowsLightingHelper.IsWindowsLightingControlEnabled)
            {
                return;
            }
            if (!LightStudioHelper.IsLightStudioItem)
            {
                // Current button colours are read into the array first, so the keyboard receives
                // what is on screen.
                UpdateZoneColorInfo(ref _zoneColorInfo);
                _fourZoneModel.SetColor(_zoneColorInfo);
            }
        }

        protected override void RestoreZoneColorInfo()
        {
            RefreshColor(_zoneColorInfo);
        }

        protected override void RestoreDefaultZoneColor()
        {
            // Copies into the existing array instead of assigning the constant, so later edits do
            // not touch ZoneDefaultColorsStaticMode; the source must hold at least ZONE_NUM
            // brushes or Array.Copy throws.
            Array.Copy(FourZoneConsts.ZoneDefaultColorsStaticMode, 0, _zoneColorInfo, 0, _zoneColorInfo.Length);
            RestoreZoneColorInfo();
            _fourZoneModel.SetColor(_zoneColorInfo);
        }

        protected override void RefreshLastSetting(FourZoneDefaultData obj)
        {
            // A saved array replaces the reference without copying, so later SendSetColorCMD
            // updates write into obj's array; on null the current colours stay.
            if (obj.StaticModeColorInfo != null)
            {
                _zoneColorInfo = obj.StaticModeColorInfo;
            }
            RefreshColor(_zoneColorInfo);
            // This path only turns Restore on; it does not hide Restore when the colours are the
            // defaults.
            if (!IsDefaultColors())
            {
                DisplayCommonButton(FourZoneConsts.CommonButtons.Restore, true);
            }
            base.RefreshLastSetting(obj);
            // Placed after the base refresh, so its check of CurrentFourZoneModeSetting sees
            // whatever that refresh leaves.
            ColorPickerControlLoaded();
            // Example: a saved Mode equal to the stored default hides Apply; any other mode shows
            // it.
            var flag = obj.Mode != (int)FourZoneHelper.ReadDefaultModeFromStorage();
            DisplayCommonButton(FourZoneConsts.CommonButtons.Apply, flag);
        }

        public override void ColorPickerControlLoaded()
        {
            if (_fourZoneModel.CurrentFourZoneModeSetting == FourZoneConsts.FourZoneModeSetting.Static)
            {
                if (ZoneButtonGroupCollection?.Count == 1)
                {
                    // Animation is switched off before the synthetic Zone1 click.
                    IsAnimation = false;
                    FourZoneConsts.FourZoneGroup group = FourZoneConsts.FourZoneGroup.Zone1;
                    ZoneButtonEventObject data = new ZoneButtonEventObject { Type = FourZoneConsts.ZoneButtonEventType.Click, Data = group };
                    LightingZoneButtonClickProcess(data);
                }
            }
        }
    }
}
