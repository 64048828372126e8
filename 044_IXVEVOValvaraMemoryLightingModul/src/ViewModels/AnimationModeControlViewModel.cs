/*
 * Backs the animation-mode panel of the memory lighting page. It fills an animation color picker
 * with one theme, two directions and four effects. On navigation it loads the stored animation
 * settings from the lighting model, and it writes an effect back when the user applies or
 * restores. Picker events drive two handlers: an effect switch looks up that effect's saved or
 * default data, and any data change restarts the AniItem preview and recomputes whether Apply and
 * Discard are enabled. aniModeData caches the model's settings, and applyData holds the last
 * applied effect, which is the baseline for that enablement check.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Controls;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.MemoryLightingModule.Events;
using IXVEVO.Omen.MemoryLightingModule.Models;
using IXVEVO.Omen.MemoryLightingModule.Properties;
using Prism.Mvvm;
using Prism.Regions;

namespace IXVEVO.Omen.MemoryLightingModule.ViewModels
{
    public class AnimationModeControlViewModel : BindableBase, INavigationAware
    {
        public AnimationColorPickerViewModel ColorPickerVM
        {
            get => _colorPickerVM;
            set => SetProperty(ref _colorPickerVM, value);
        }
        private AnimationColorPickerViewModel _colorPickerVM;

        public CommonActionButtonViewModel CommonButtonDataContext
        {
            get
            {
                if (_commonButtonDataContext == null)
                {
                    // Built lazily on first access, so OnNavigatedTo and EnableApplyDiscardButton
                    // can use it without a null check; its button clicks are routed to
                    // CommonButtonClick.
                    _commonButtonDataContext = new CommonActionButtonViewModel(CommonButtonClick, false);
                    _commonButtonDataContext.ResetButton.MenuEnabled = true;
                }

                return _commonButtonDataContext;
            }
        }

        private CommonActionButtonViewModel _commonButtonDataContext;

        public AnimationItem AniItem => _aniItem;

        private const string GroupNamePrefix = "FuryLightingAni";
        private IMemoryLightingModel _model;
        private AnimationItem _aniItem = new AnimationItem();
        /// <summary>
        /// Cached copy of the model's animation settings, reread on every navigation; ApplyEffect
        /// updates its Effect and EffectList so later effect switches see applied values.
        /// </summary>
        private Core.Model.DataStructure.Modules.FuryMemoryLighting.Structs.AnimationModeData aniModeData;
        /// <summary>
        /// Last applied effect data; EnableApplyDiscardButton compares the picker's data against
        /// it.
        /// </summary>
        private LightingAnimationData applyData;

        public AnimationModeControlViewModel(IMemoryLightingModel model)
        {
            _model = model;
            ColorPickerVM = new AnimationColorPickerViewModel(GroupNamePrefix, Orientation.Vertical)
            {
                ColorPickerBasicColorLabel = null,
                SliderWidth = 224,
                BorderHeight = 15,
                BorderWidth = 26,
                BasicBorderHeight = 10
            };

            ColorPickerVM.CreateThemeItems(new List<CommonAnimationTheme>() { CommonAnimationTheme.None }, null);
            ColorPickerVM.CreateDirectionItems(new List<LedDirections>() { LedDirections.Right, LedDirections.Left });
            ColorPickerVM.CreateEffectComboBoxItems(new List<string>() { Resources.Text_Wave, Resources.Text_Breathing, Resources.Text_Blinking, Resources.Text_ColorCycle });
            ColorPickerVM.AniDataChangedEvent += ColorPickerVM_AniDataChangedEvent;
            ColorPickerVM.AniSelectedEffectChangedEvent += ColorPickerVM_AniSelectedEffectChangedEvent;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            aniModeData = _model.GetAnimationData();

            // Replays the stored effect through the effect-change handler so the picker, preview
            // and buttons show the loaded settings.
            ColorPickerVM_AniSelectedEffectChangedEvent(aniModeData.Effect);

            var mode = _model.GetLightingMode();
            // That handler has already set the buttons through EnableApplyDiscardButton; this
            // overrides it so they start enabled only when the model reports a mode other than
            // Animation.
            bool anienable = mode == LightingMode.Animation ? false : true;
            CommonButtonDataContext.ApplyButton.MenuEnabled = anienable;
            CommonButtonDataContext.DiscardButton.MenuEnabled = anienable;
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }


        /// <summary>
        /// Prefers the saved entry for the chosen effect and falls back to its default entry.
        /// applyData is seeded only while it is still null, so the first effect shown becomes the
        /// baseline and later switches leave it alone.
        /// </summary>
        private void ColorPickerVM_AniSelectedEffectChangedEvent(int obj)
        {
            LightingAnimationData item = null;
            if (aniModeData.EffectList.ContainsKey(obj))
            {
                item = aniModeData.EffectList[obj];
            }
            else
            {
                item = aniModeData.DefaultEffectList[obj];
            }
            if (applyData == null)
            {
                applyData = item;
            }
            // The picker receives the result of Clone(), while the looked-up item itself goes to
            // the data-change handler as the comparison input.
            ColorPickerVM.SetSelectedIndex(obj, (LightingAnimationData)item.Clone());
            ColorPickerVM_AniDataChangedEvent(item);
        }

        private void ColorPickerVM_AniDataChangedEvent(LightingAnimationData obj)
        {
            // Only effect 0 toggles the direction setting here: it shows when the theme is
            // anything but None.
            if (obj.Effect == 0)
            {
                ColorPickerVM.DirectionSettingVisible = obj.Theme == CommonAnimationTheme.None ? false : true;
            }

            EnableApplyDiscardButton(obj);

            AniItem.Start(obj);
        }

        private async Task CommonButtonClick(object param)
        {
            // If param is not a valid action name, TryParse leaves action at the enum's zero
            // value.
            Enum.TryParse(param as string, out KeyboardLightingConsts.CommonButtonActions action);

            switch (action)
            {
                case KeyboardLightingConsts.CommonButtonActions.Restore:
                    // Restore takes the default entry for the effect now shown, reloads the picker
                    // with a clone, refreshes the preview and buttons, then applies it at once
                    // without waiting for Apply.
                    var defaultData = aniModeData.DefaultEffectList[ColorPickerVM.CurrentAniData.Effect];
                    ColorPickerVM.SetSelectedIndex(defaultData.Effect, (LightingAnimationData)defaultData.Clone());
                    ColorPickerVM_AniDataChangedEvent(defaultData);
                    ApplyEffect(defaultData);
                    break;
                case KeyboardLightingConsts.CommonButtonActions.Discard:
                    // Discard publishes the mode event; MemoryLightingControlViewModel handles it
                    // by navigating the region to the model's stored mode.
                    OmenPubSubEventBase<IXVEVO.Omen.MemoryLightingModule.Events.FuryMemoryLightingEvents, LightingMode>.Instance.Publish(LightingMode.Animation);
                    break;
                case KeyboardLightingConsts.CommonButtonActions.Apply:
                    ApplyEffect(ColorPickerVM.CurrentAniData.Clone() as LightingAnimationData);
                    break;
                default:
                    break;
            }

            await Task.CompletedTask;
        }

        private void ApplyEffect(LightingAnimationData data)
        {
            // The applied data becomes the new baseline and the selected effect; the EffectList
            // entry is replaced or added, so switching back to this effect later returns what was
            // applied.
            applyData = data;
            aniModeData.Effect = data.Effect;

            if (aniModeData.EffectList.ContainsKey(applyData.Effect))
            {
                aniModeData.EffectList[applyData.Effect] = applyData;
            }
            else
            {
                aniModeData.EffectList.Add(applyData.Effect, applyData);
            }

            CommonButtonDataContext.ApplyButton.MenuEnabled = false;
            CommonButtonDataContext.DiscardButton.MenuEnabled = false;

            // Writes to the model first, then publishes ProfileSettingsSavedEvent with no payload.
            _model.SetAnimationData(applyData);
            OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
        }

        private void EnableApplyDiscardButton(LightingAnimationData selectedData = null)
        {
            // Outside Animation mode both buttons stay enabled whatever the picker holds.
            var mode = _model.GetLightingMode();
            if (mode != LightingMode.Animation)
            {
                CommonButtonDataContext.ApplyButton.MenuEnabled = true;
                CommonButtonDataContext.DiscardButton.MenuEnabled = true;
                return;
            }

            // In Animation mode they are enabled when the picker data differs from the last
            // applied data or its effect differs from the cached one. Example: with effect 0
            // applied, switching to effect 1 makes the effects differ, so both buttons are
            // enabled.
            if (!applyData.EqualData(selectedData) || selectedData?.Effect != aniModeData.Effect)
            {
                CommonButtonDataContext.ApplyButton.MenuEnabled = true;
                CommonButtonDataContext.DiscardButton.MenuEnabled = true;
                return;
            }

            CommonButtonDataContext.ApplyButton.MenuEnabled = false;
            CommonButtonDataContext.DiscardButton.MenuEnabled = false;
        }
    }
}
