/*
 * Drives the keyboard animation-mode panel. The constructor copies labels, the effect combo box,
 * preview images, scheme, theme, direction, colour and speed/size controls from the keyboard
 * lighting model, then subscribes to the keyboard lighting events. Most handlers check first that
 * the event belongs to Animation mode, either by the model's current keyboard mode or by the
 * event's own mode field, and ignore it otherwise. Saved data arrives through RefreshLastSetting,
 * which stores the effect list and selects the saved effect. SetCurrentEffect then shows or hides
 * the controls that effect uses. Apply sends the mode and effect to the model and reports the
 * effect's settings as analytics custom dimensions.
 */
using static IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts;
using static IXVEVO.Omen.Core.UI.Common.Models.ChassisLightingConsts;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.DragonLightingModule.Models;
using static IXVEVO.Omen.DragonLightingModule.Models.LightingConsts;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IXVEVO.Omen.DragonLightingModule.Properties;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Common;

namespace IXVEVO.Omen.DragonLightingModule.ViewModels
{
    public class KBAnimationModeControlViewModel : KBLightingAniBaseViewModel
    {
        private IKBLightingModel _lightingModel;
        private KeyboardMode myKBMode;
        /// <summary>
        /// A lookup with an effect missing from this table throws KeyNotFoundException in both
        /// HPA_DropDownListIsSelected and HPA_ApplyClicked.
        /// </summary>
        private Dictionary<KbLightingEffect, string> EffectDic;

        /// <summary>
        /// Fills the animation panel from the model (labels, effect list, scheme, theme, direction
        /// and colour buttons) and subscribes to the keyboard lighting events this panel handles.
        /// </summary>
        public KBAnimationModeControlViewModel(IAnalyticsService analyticsService, IKBLightingModel lightingModel) : base(analyticsService)
        {
            _lightingModel = lightingModel;
            // Fixed to Animation; events and the model's current keyboard mode are compared with
            // it to decide whether this panel reacts.
            myKBMode = KeyboardMode.Animation;
            // Analytics labels of the effects, in the order of the effect combo box.
            EffectDic = new Dictionary<KbLightingEffect, string>
            {
                {KbLightingEffect.LIGHTING_EFFECT_STATIC_SHUFFLE, "ColorCycle"},
                {KbLightingEffect.LIGHTING_EFFECT_SPARKLE, "Starlight"},
                {KbLightingEffect.LIGHTING_EFFECT_BREATHING, "Breathing"},
                {KbLightingEffect.LIGHTING_EFFECT_GHOSTING, "Ghosting"},
                {KbLightingEffect.LIGHTING_EFFECT_RIPPLE, "Ripple"},
                {KbLightingEffect.LIGHTING_EFFECT_WAVE, "Wave"},
                {KbLightingEffect.LIGHTING_EFFECT_X_SHAPE, "OMEN X"},
                {KbLightingEffect.LIGHTING_EFFECT_RAINDROP, "Raindrop"},
                {KbLightingEffect.LIGHTING_EFFECT_HP_ANIMATION, "Audio"},
            };

            EffectMenuLabel = _lightingModel.GetEffectMenuLabel();
            EffectComboBox = _lightingModel.GetEffectComboBox();
            effectDescriptionList = _lightingModel.GetEffectDescriptionList();
            PreviewMenuLabel = _lightingModel.GetPreviewMenuLabel();
            effectGifList = _lightingModel.GetEffectGifList();
            PreviewImgSource = _lightingModel.GetDefaultPreviewImgSource();

            ColorPickerDesMenuLabel = _lightingModel.GetAniColorPickerDesMenuLabel();
            ColorPickerMenuLabel = _lightingModel.GetAniColorPickerMenuLabel();
            SchemeButtonCollection = _lightingModel.GetSchemeButtonCollection();
            ThemeButtonCollection = _lightingModel.GetThemeButtonCollection();

            SpeedMenuLabel = _lightingModel.GetSpeedMenuLabel();
            SlowMenuLabel = _lightingModel.GetSlowMenuLabel();
            MediumMenuLabel = _lightingModel.GetMediumMenuLabel();
            FastMenuLabel = _lightingModel.GetFastMenuLabel();
            SizeMenuLabel = _lightingModel.GetSizeMenuLabel();
            SmallMenuLabel = _lightingModel.GetSmallMenuLabel();
            BigMenuLabel = _lightingModel.GetBigMenuLabel();
            DirectionMenuLabel = _lightingModel.GetDirectionMenuLabel();
            DirectionButtonCollection = _lightingModel.GetDirectionButtonCollection();

            AddDelColorButtonCollection = _lightingModel.GetAniAddDelColorButtonCollection();
            SelectionButtonCollection = _lightingModel.GetBassTrebleButtonCollection();
            ColorPickerBasicBtn = _lightingModel.GetColorPickerBasicBtn("kbAniBasicAdv");
            ColorPickerAdvancedBtn = _lightingModel.GetColorPickerAdvBtn("kbAniBasicAdv");
            ColorPickerBasicColorLabel = _lightingModel.GetColorPickerBasicColorLabel();
            ColorButtonCollection = _lightingModel.GetColorButtonCollection("AniKBColorBtn", false);
            BorderHeight = _lightingModel.GetAnimationModeBorderHeight();
            BorderWidth = _lightingModel.GetSaticModeBroderWidth();
            VisibilityBasic = _lightingModel.GetVisibilityBasic();
            HueThumbColor = _lightingModel.GetHueThumbColor();
            HueSliderImage = _lightingModel.GetHueSliderImage();
            BrightSliderImage = _lightingModel.GetBrightSliderImage();
            BrightThumbColor = _lightingModel.GetBrightThumbColor();
            LabelHue = Resources.Text_Hue;
            LabelBright = Resources.Text_Brightness;

            CommonButtonCollection = _lightingModel.GetKBAniModeCommonBtnCollection();

            // Subscribing only after every collection is assigned means no handler can run while
            // those collections are still unset.
            KBBaseLightingEvents<KeyboardMode>.Instance.Subscribe(ModeChange);
            KBBaseLightingEvents<ComboBoxMenuItem>.Instance.Subscribe(EffectChange);
            KBBaseLightingEvents<ColorPicker>.Instance.Subscribe(ColorPickerSelChanged);
            KBBaseLightingEvents<KbColorScheme>.Instance.Subscribe(SchemeButtonClick);
            KBBaseLightingEvents<KbThemes>.Instance.Subscribe(ThemesButtonClick);
            KBBaseLightingEvents<Directions>.Instance.Subscribe(DirectionButtonClick);
            KBBaseLightingEvents<AniColorClickObject>.Instance.Subscribe(ColorPickerEditColorChange);
            KBBaseLightingEvents<SelectedZoneMenuItem>.Instance.Subscribe(BassTrebleButtonClick);
            KBBaseLightingEvents<StaticBasicColorData>.Instance.Subscribe(BasicColorClicked);
            KBBaseLightingEvents<KbApplyClickObject>.Instance.Subscribe(ApplyButtonClick);
            KBBaseLightingEvents<KBAnimationModeData>.Instance.Subscribe(RefreshLastSetting);
        }

        private void RefreshLastSetting(KBAnimationModeData modeData)
        {
            // Receiving animation data marks Animation as the model's current keyboard mode, and
            // the guards in the colour and picker handlers compare against that value.
            _lightingModel.CurrentKBModeSetting = myKBMode;

            effectInfos = modeData.EffectList;

            // Effect in the saved data counts from 1 while the combo box index counts from 0:
            // Effect 3 selects index 2, and Effect 0 or below leaves the current selection
            // untouched.
            var currIndex = modeData.Effect - 1;
            if (currIndex >= 0)
            {
                (EffectComboBox as ComboBoxMenuItem).MenuSelectedIndex = currIndex;
            }
        }

        private void ModeChange(KeyboardMode obj)
        {
            if (obj == myKBMode)
            {
                string myTrackID = "";
                // Storing this delegate lets the null checks in the HPA methods pass, so their
                // tracking only happens once Animation mode has been chosen.
                hpa_SetBasicDimensionsForCommonUI = HPA_SetDragonLightingKeyboardAnimationModeBasicDimensionsForCommonUI;
                HPA_ClickOnAnimationButton(myTrackID);
            }
        }

        private void BasicColorClicked(StaticBasicColorData obj)
        {
            if (_lightingModel.CurrentKBModeSetting != myKBMode)
            {
                return;
            }

            // The event data is cast directly to SolidColorBrush; data of any other type throws
            // InvalidCastException.
            UpdateColors((SolidColorBrush)obj.Data);
        }

        private void ApplyButtonClick(KbApplyClickObject obj)
        {
            if (obj.Mode == myKBMode)
            {
                // Apply stays disabled after sending until a colour add or delete enables it
                // again, and an Apply for another keyboard mode re-enables this panel's button.
                ApplyButton.MenuEnabled = false;
                // The mode is set on the model before the effect, and the analytics run only after
                // both have been sent.
                _lightingModel.SetMode(myKBMode);
                _lightingModel.SetAnimationEffect(CurrentEffect);
                HPA_ApplyClicked();
            }
            else
            {
                ApplyButton.MenuEnabled = true;
            }
        }

        protected override void EffectChange(ComboBoxMenuItem obj)
        {
            // Items from combo boxes whose MenuData is not the Animation mode name are ignored.
            if (obj.MenuData != KeyboardMode.Animation.ToString())
            {
                return;
            }

            base.EffectChange(obj);
            // Runs after base.EffectChange, so the analytics read CurrentEffect as that handler
            // leaves it.
            HPA_DropDownListIsSelected();
        }

        private void ColorPickerEditColorChange(AniColorClickObject obj)
        {
            if (_lightingModel.CurrentKBModeSetting != myKBMode)
            {
                return;
            }

            switch (obj.Action)
            {
                case PhaseButtonAction.Add:
                    // A new colour starts as the RedColor application resource and becomes the
                    // selected edit colour, which is always the last index.
                    CurrentEffect.ColorArray.Add(Application.Current.Resources["RedColor"] as SolidColorBrush);
                    UpdateSelectedEditColor(CurrentEffect.ColorArray.Count - 1);
                    ApplyButton.MenuEnabled = true;
                    break;
                case PhaseButtonAction.Delete:
                    // Removes the colour at the event's index, then selects the last one left;
                    // e.g. deleting index 1 of four colours leaves three and selects index 2.
                    CurrentEffect.ColorArray.RemoveAt(obj.Index);
                    UpdateSelectedEditColor(CurrentEffect.ColorArray.Count - 1);
                    ApplyButton.MenuEnabled = true;
                    break;
                case PhaseButtonAction.Select:
                    // Select only refreshes the delete button of the clicked entry and does not
                    // enable Apply.
                    UpdateDeleteBtnVisibility((KBLightingAniMenuItem)AddDelColorButtonCollection[obj.Index], obj.Index);
                    break;
            }
        }
        protected override void SetCurrentEffect(int index)
        {
            base.SetCurrentEffect(index);
            // When the base finds no effect for the index, no visibility changes are made.
            if (CurrentEffect == null)
                return;

            SchemePickerVisible = true;

            // All optional sections are hidden first; the branches below then show only the ones
            // the current effect uses.
            SchemeButtonsVisible = false;
            ThemeButtonsVisible = false;
            OtherSettingVisible = false;
            SizeSettingVisible = false;
            DirectionSettingVisible = false;
            // Effect 9 replaces the scheme, add/delete and other settings with the selection
            // buttons. Each button takes the effect colour at the same index, so ColorArray needs
            // at least as many entries as SelectionButtonCollection, and the first button becomes
            // the selected one.
            if (CurrentEffect.Effect == 9)
            {
                AddDelColorButtonsVisible = false;
                for (int i = 0; i < SelectionButtonCollection.Count; i++)
                {
                    SelectionButtonCollection[i].curcolor.MenuBackgroundBrush = CurrentEffect.ColorArray[i];
                }
                selectedZoneItem = SelectionButtonCollection[0].curcolor;
                selectedZoneItem.MenuChecked = true;
                selectedZoneItemIndex = 0;
                UpdateColorPickerValue();
                return;
            }

            SchemeButtonsVisible = true;
            OtherSettingVisible = true;
            AddDelColorButtonsVisible = true;
            if (CurrentEffect.Scheme == KbColorScheme.Themes)
                ThemeButtonsVisible = true;

            // Scheme is cast to int and used as a button index, so the scheme enum order must
            // match the order of SchemeButtonCollection.
            SchemeButtonCollection[(int)CurrentEffect.Scheme].MenuChecked = true;
            if (CurrentEffect.Effect == 6)
            {
                // The first theme button is visible only for effect 6 and hidden for every other
                // effect.
                ThemeButtonCollection[0].MenuVisibility = true;
            }
            else
            {
                ThemeButtonCollection[0].MenuVisibility = false;
            }
            foreach (IMenuItem item in ThemeButtonCollection)
            {
                // The theme enum name is matched against each button's MenuData; the first match
                // is checked, and no match leaves every button as it was.
                if (item.MenuData == CurrentEffect.Themes.ToString())
                {
                    item.MenuChecked = true;
                    break;
                }
            }

            UpdateSelectedEditColor(0);

            Speed = CurrentEffect.Speed;
            Size = CurrentEffect.Size;
            Direction = CurrentEffect.Direction;
            foreach (IMenuItem item in DirectionButtonCollection)
            {
                // Direction buttons are matched the same way, by the enum name against MenuData.
                if (CurrentEffect.Direction.ToString() == item.MenuData)
                {
                    item.MenuChecked = true;
                    break;
                }
            }

            // Effect 5 shows the size setting and effect 6 the direction setting; other effects
            // show neither.
            if (CurrentEffect.Effect == 5)
            {
                SizeSettingVisible = true;
            }
            else if (CurrentEffect.Effect == 6)
            {
                DirectionSettingVisible = true;
            }
        }
        private void BassTrebleButtonClick(SelectedZoneMenuItem obj)
        {
            if (_lightingModel.CurrentKBModeSetting != myKBMode)
            {
                return;
            }
            selectedZoneItem = obj;
            // The clicked button is found by reference; if none matches, selectedZoneItemIndex
            // keeps its previous value.
            for (int index = 0; index < SelectionButtonCollection.Count; ++index)
            {
                if (SelectionButtonCollection[index].curcolor == selectedZoneItem)
                {
                    selectedZoneItemIndex = index;
                    break;
                }
            }
            UpdateColorPickerValue();
            // Only a treble click is tracked, recognised by comparing the button name with the
            // Text_Treble resource.
            if (obj.MenuName == Resources.Text_Treble)
            {
                HPA_TrebleClicked();
            }
        }
        protected override void ColorPickerSelChanged(ColorPicker obj)
        {
            if (_lightingModel.CurrentKBModeSetting != myKBMode)
            {
                return;
            }

            base.ColorPickerSelChanged(obj);
            UpdateColorPickerValue();
            if (obj == ColorPicker.Advanced)
            {
                // Only a switch to the Advanced picker is reported to analytics.
                HPA_AdvancedColorClicked();
            }
        }
        protected override void OnHueValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            if (_lightingModel.CurrentKBModeSetting != myKBMode)
            {
                return;
            }

            base.OnHueValueChanged(obj);
            // After the base handler runs, the thumb colour is passed to UpdateColors; the
            // brightness handler below does the same with its own thumb colour.
            UpdateColors(HueThumbColor);
        }

        protected override void OnBrightValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            if (_lightingModel.CurrentKBModeSetting != myKBMode)
            {
                return;
            }

            base.OnBrightValueChanged(obj);
            UpdateColors(BrightThumbColor);
        }
        protected void HPA_AdvancedColorClicked()
        {
            string myTrackID = "";
            // Sets the shared Category property, which HPA_ClickOnAnimationButton and
            // HPA_ApplyClicked also read.
            Category = Core.UI.Common.Consts.AccessoryGA.GaConstants.LightingDragonModule;

            HPA_TryToSetBasicDimensionsForCommonUI();
            // With no basic-dimensions delegate set, the event is dropped without any tracking.
            if (hpa_SetBasicDimensionsForCommonUI == null)
                return;

            AnalyticsLocator.AnalyticsService.TrackEvent(myTrackID, Category, "AdvancedColorClicked", "/lighting_keyboard", 1, false);
			VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + myTrackID + ", Category=" + Category + ", Action=AdvancedColorClicked");
        }
        private void HPA_ClickOnAnimationButton(string inTrackID)
        {
            HPA_TryToSetBasicDimensionsForCommonUI();
            if (hpa_SetBasicDimensionsForCommonUI == null)
                return;

            AnalyticsLocator.AnalyticsService.TrackEvent(inTrackID, Category, "AnimationModeClicked", "/lighting_keyboard", 1, false);
			VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + inTrackID + ", Category=" + Category + ", Action=AnimationModeClicked");
        }

        private void HPA_DropDownListIsSelected()
        {
            KbLightingEffect inEffect = (KbLightingEffect)CurrentEffect.Effect;
            string analyticTagHeader = Core.UI.Common.Consts.AccessoryGA.GaConstants.LightingDragonModule;
            string inTrackID = "";
            HPA_TryToSetBasicDimensionsForCommonUI();
            if (hpa_SetBasicDimensionsForCommonUI == null)
                return;

            // The effect's name from EffectDic is passed where the other TrackEvent calls pass the
            // page path.
            AnalyticsLocator.AnalyticsService.TrackEvent(inTrackID, analyticTagHeader, "EffectSelected", EffectDic[inEffect], 1, false);
	        VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + inTrackID + ", Category=" + analyticTagHeader + ", Action=EffectSelected");
        }

        internal void HPA_ApplyClicked()
        {
            KbLightingEffect inEffect = (KbLightingEffect)CurrentEffect.Effect;

            // A fresh GUID ties the custom dimensions set below to this single ApplyClicked event.
            string inTrackID = System.Guid.NewGuid().ToString();

            HPA_TryToSetBasicDimensionsForCommonUI();
            if (hpa_SetBasicDimensionsForCommonUI == null)
                return;

            AnalyticsLocator.AnalyticsService.SetCustomDimension(inTrackID, 34, EffectDic[inEffect]);
            AnalyticsLocator.AnalyticsService.SetCustomDimension(inTrackID, 35, "Effect");

            // The IXVEVO animation effect has no theme or speed, so those dimensions are sent
            // only for the other effects.
            if (inEffect != KbLightingEffect.LIGHTING_EFFECT_HP_ANIMATION)
            {
                AnalyticsLocator.AnalyticsService.SetCustomDimension(inTrackID, 40, ThemeDic[CurrentEffect.Themes]);
                AnalyticsLocator.AnalyticsService.SetCustomDimension(inTrackID, 41, SpeedDic[CurrentEffect.Speed]);
            }

            // Direction is reported only for wave, size only for ripple, and the treble state only
            // for the animation effect.
            if (inEffect == KbLightingEffect.LIGHTING_EFFECT_WAVE)
            {
                AnalyticsLocator.AnalyticsService.SetCustomDimension(inTrackID, 44, DirectionDic[CurrentEffect.Direction]);
            }
            else if (inEffect == KbLightingEffect.LIGHTING_EFFECT_RIPPLE)
            {
                AnalyticsLocator.AnalyticsService.SetCustomDimension(inTrackID, 45, RippleSizeDic[CurrentEffect.Size]);
            }
            else if (inEffect == KbLightingEffect.LIGHTING_EFFECT_HP_ANIMATION)
            {
                AnalyticsLocator.AnalyticsService.SetCustomDimension(inTrackID, 36, HPA_GetTrebleCheckedValue());
            }

            // Scheme and advanced-picker values are reported for every effect.
            AnalyticsLocator.AnalyticsService.SetCustomDimension(inTrackID, 42, HPA_GetKbColorSchemeCustomValue());

            AnalyticsLocator.AnalyticsService.SetCustomDimension(inTrackID, 43, HPA_GetAdvancedSelectedValue());

            AnalyticsLocator.AnalyticsService.TrackEvent(inTrackID, Category, "ApplyClicked", "Effect", 1, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + inTrackID + ", Category=" + Category + ", Action=ApplyClicked");
        }
        private string HPA_GetTrebleCheckedValue()
        {
            // Returns "No" both when no selection button carries the Text_Treble name and when
            // that button is unchecked.
            bool f = false;
            foreach (KBLightingInfoValue value in SelectionButtonCollection)
            {
                if (value.curcolor.MenuName == Resources.Text_Treble)
                {
                    f = value.curcolor.MenuChecked;
                    break;
                }
            }

            if (!f)
                return "No";
            else
                return "Yes";
        }

        private string HPA_GetKbColorSchemeCustomValue()
        {
            string zone_used = "N/A";

            if (CurrentEffect.Scheme == KbColorScheme.Custom)
            {
                // A custom scheme reports the colour count plus one, e.g. three colours give "4";
                // every other scheme reports "N/A".
                int count = CurrentEffect.ColorArray.Count + 1;

                zone_used = count.ToString();
            }

            return zone_used;
        }

    }
}
