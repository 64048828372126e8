/*
 * Bridges a memory-module lighting zone between the lighting page UI and an IMemoryLightingModel
 * that reads and writes the hardware state. On navigation it loads the current hardware state into
 * an editable "selected" LightingZoneData and a cloned "applied" snapshot. Color-picker events
 * edit the selected copy and animate the on-screen item. Apply and Reset write the selected copy
 * to the model, and Discard copies the snapshot back. After each change EnableApplyDiscardButton
 * compares the two copies to decide whether Apply and Discard are enabled. Mode and brightness
 * arrive, and page state leaves, through the shared ArticunoLightingEvent pub/sub channel.
 */
using IXVEVO.Omen.ArticunoLightingModule.Models;
using IXVEVO.Omen.ArticunoLightingModule.ViewModels.LightingItem;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.FuryMemoryLighting.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.MemoryLightingModule.Models;
using IXVEVO.Omen.OrisaLightingModule.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using LightingMode = IXVEVO.Omen.Core.Model.DataStructure.Enums.LightingMode;
using ArticunoLightingHelper = IXVEVO.Omen.ArticunoLightingModule.Models.ArticunoLightingHelper;

namespace IXVEVO.Omen.ArticunoLightingModule.ViewModels
{
    public class MemoryLightingControlViewModel : LightingControlBaseViewModel
    {
        /// <summary>
        /// Uses a freshly constructed MemoryLightingModel when no model is injected.
        /// </summary>
        public MemoryLightingControlViewModel(IArticunoLightingControlModel articunoLightingControlModel, IEventAggregator eventAggregator) : this(articunoLightingControlModel, eventAggregator, new MemoryLightingModel())
        {
        }

        /// <summary>
        /// Extra overload that takes the model as a parameter, so a different IMemoryLightingModel
        /// can be supplied in place of the default one.
        /// </summary>
        public MemoryLightingControlViewModel(IArticunoLightingControlModel articunoLightingControlModel, IEventAggregator eventAggregator, IMemoryLightingModel memoryLightingModel) : base(articunoLightingControlModel, eventAggregator)
        {
            _model = memoryLightingModel;
            // The zone item is told the memory generation before any animation is started on it.
            _memoryLightingItem.IsDDR5 = _model.IsDDR5;
            if (_model.IsDDR5)
            {
                MemoryImage = DeviceModel.IsHpMemoryLightingSupport ? "pack://application:,,,/IXVEVO.Omen.ArticunoLightingModule;component/Assets/img_kingston_fury_ddr5.png" : "pack://application:,,,/IXVEVO.Omen.ArticunoLightingModule;component/Assets/img_kingston_generic.png";
                // Arcane devices get a theme list that puts Frame ahead of the four default
                // themes; the others get the four-theme list.
                var list = SnowballLightingHelper.IsArcane ? _arcaneThemeList : _defaultThemeList;
                AniColorPickerVM.CreateThemeItems(list, ArticunoLightingHelper.ResourceDictionary["WrapThemeButtonStyle"] as Style);
                // DDR5 replaces the direction choices with Right and Diagonal, where
                // InitializeColorPicker sets up Right and Left.
                AniColorPickerVM.CreateDirectionItems(new List<LedDirections>() { LedDirections.Right, LedDirections.Diagonal });
            }

            if (DeviceModel.IsAdataLightingSupport)
            {
                MemoryImage = "pack://application:,,,/IXVEVO.Omen.ArticunoLightingModule;component/Assets/img_adata.png";
                // This support flag swaps in a seven-entry effect list, adding Flame, Raindrop and
                // Starlight to the four effects set up in InitializeColorPicker.
                AniColorPickerVM.CreateEffectComboBoxItems(new Dictionary<string, string>()
                {
                    {Core.UI.Common.Properties.Resources.Text_Wave,             "LightingAnimationDropdownlistWave"},
                    {Core.UI.Common.Properties.Resources.Text_Breathing,        "LightingAnimationDropdownlistBreathing"},
                    {Core.UI.Common.Properties.Resources.Text_Blinking,         "LightingAnimationDropdownlistBlinking"},
                    {Core.UI.Common.Properties.Resources.Text_ColorCycle,       "LightingAnimationDropdownlistColorCycle"},
                    {Core.UI.Common.Properties.Resources.Text_Flame,            "LightingAnimationDropdownlistFlame"},
                    {Core.UI.Common.Properties.Resources.Text_Raindrop,         "LightingAnimationDropdownlistRaindrop"},
                    {Core.UI.Common.Properties.Resources.Text_Starlight,        "LightingAnimationDropdownlistStarlight" }
                });

                // Every entry is made visible first so that only the single entry hidden below
                // stays hidden.
                foreach (var item in AniColorPickerVM.EffectComboBox.MenuItemsSource)
                {
                    item.MenuVisibility = true;
                }

                // Hides the third menu entry (index 2) by position, so it depends on the insertion
                // order of the dictionary above.
                AniColorPickerVM.EffectComboBox.MenuItemsSource[2].MenuVisibility = false;
            }
        }

        #region Property

        /// <summary>
        /// This view shows a single zone, so the selected item and both data sets are just the one
        /// memory zone.
        /// </summary>
        public override LightingZoneItem SelectedZoneItem => _memoryLightingItem;
        public override LightingZoneData SelectedZoneData => _memoryLightingData;
        public override LightingZoneData AppliedZoneData => _appliedLightingData;

        /// <summary>
        /// Unless the setter has assigned it, the value is computed lazily the first time it is
        /// read: the warning page shows exactly when the model reports no memory lighting support.
        /// </summary>
        public bool WarningPageVisible
        {
            get
            {
                if (!_warningPageVisible.HasValue)
                {
                    _warningPageVisible = !_model.IsSupportMemoryLighting;
                }

                return _warningPageVisible.Value;
            }
            set
            {
                SetProperty(ref _warningPageVisible, value);
            }
        }

        public bool IsOrisa => OrisaLightingHelper.IsOrisa;

        public string MemoryImage
        {
            get => _memoryImage;
            set => SetProperty(ref _memoryImage, value);
        }

        /// <summary>
        /// Setting the level publishes a brightness-only change on the shared lighting channel
        /// unless _isUpdating is set, and the flag is cleared afterwards in either case.
        /// </summary>
        public LEDBrightnessLevel BrightnessLevel
        {
            get => _brightnessLevel;
            set
            {
                SetProperty(ref _brightnessLevel, value);
                if (!_isUpdating)
                {
                    OmenPubSubEventBase<ArticunoLightingEvent<LightingChangedData>, LightingChangedData>.Instance.Publish(new LightingChangedData()
                    {
                        BrightnessLevel = value,
                        Broadcaster = Broadcaster.Default,
                    });
                }

                _isUpdating = false;
            }
        }

        #endregion

        #region Event

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The selected copy is read from the model and the applied copy is a clone, so later
            // edits to one do not alter the other.
            _memoryLightingData = GetMemoryLightingData();
            _appliedLightingData = _memoryLightingData.Clone();
            CurrentMode = SelectedZoneData.Mode;
            EnableApplyDiscardButton();
            // Publishing the state before subscribing means this view's own message is not handled
            // by ReceiveLightingChangedData.
            SendLightingChangeData();

            // The filter takes only plain change messages from the Default broadcaster, so the
            // Memory-broadcast messages this view publishes, including UI-configuration ones, are
            // not fed back into it.
            EventSubscribeHelper.Subscribe<LightingChangedData>(OmenPubSubEventBase<ArticunoLightingEvent<LightingChangedData>, LightingChangedData>.Instance, ReceiveLightingChangedData, filter: parameter => !parameter.UpdateUIConfiguration && parameter.Broadcaster == Broadcaster.Default);
            EventSubscribeHelper.Subscribe<WindowState>(OmenPubSubEventBase<ArticunoLightingEvent<WindowState>, WindowState>.Instance, ReceiveWindowStateChange);
        }

        protected override void InitializeColorPicker()
        {
            // The static picker's identifier ends with the lighting type, so each type gets its
            // own picker instance name.
            ColorPickerVM = new StaticColorPickerViewModel($"FuryLightingStatic{_lightingType}", System.Windows.Controls.Orientation.Horizontal);
            ColorPickerVM.BasicBorderHeight = 30d;
            ColorPickerVM.ColorChangedEvent += ColorPickerVM_ColorChangedEvent;

            AniColorPickerVM = new ArticunoAnimationColorPickerViewModel("FuryLightingAni", System.Windows.Controls.Orientation.Vertical);
            ((StaticColorPickerViewModel)AniColorPickerVM).ColorPickerBasicColorLabel = null;
            ((StaticColorPickerViewModel)AniColorPickerVM).SliderWidth = 224d;
            ((StaticColorPickerViewModel)AniColorPickerVM).BorderHeight = 15d;
            ((StaticColorPickerViewModel)AniColorPickerVM).BorderWidth = 26d;
            ((StaticColorPickerViewModel)AniColorPickerVM).BasicBorderHeight = 10d;
            // These are the baseline theme, direction and effect lists; the constructor supplies
            // different lists for DDR5 and for the alternate supported hardware.
            AniColorPickerVM.CreateThemeItems(new List<CommonAnimationTheme>() { CommonAnimationTheme.Widget }, null);
            AniColorPickerVM.CreateDirectionItems(new List<LedDirections>() { LedDirections.Right, LedDirections.Left });
            AniColorPickerVM.CreateEffectComboBoxItems(new Dictionary<string, string>()
            {
                {Core.UI.Common.Properties.Resources.Text_Wave,             "LightingAnimationDropdownlistWave"},
                {Core.UI.Common.Properties.Resources.Text_Breathing,        "LightingAnimationDropdownlistBreathing"},
                {Core.UI.Common.Properties.Resources.Text_Blinking,         "LightingAnimationDropdownlistBlinking"},
                {Core.UI.Common.Properties.Resources.Text_ColorCycle,       "LightingAnimationDropdownlistColorCycle"},
            });

            AniColorPickerVM.AniDataChangedEvent += ColorPickerVM_AniDataChangedEvent;
            AniColorPickerVM.AniSelectedEffectChangedEvent += ColorPickerVM_AniSelectedEffectChangedEvent;
        }

        /// <summary>
        /// Besides the base handling, the chosen color is painted straight onto the zone item and
        /// the button state is re-evaluated.
        /// </summary>
        protected override void ColorPickerVM_ColorChangedEvent(System.Windows.Media.SolidColorBrush brush)
        {
            base.ColorPickerVM_ColorChangedEvent(brush);
            SelectedZoneItem.AniBrush = brush;
            EnableApplyDiscardButton();
        }

        /// <summary>
        /// Non-DDR5 memory has no add or delete color buttons, so they are hidden again after every
        /// effect change.
        /// </summary>
        protected override void ColorPickerVM_AniSelectedEffectChangedEvent(int idx)
        {
            base.ColorPickerVM_AniSelectedEffectChangedEvent(idx);
            if (!_model.IsDDR5)
            {
                AniColorPickerVM.AddDelColorButtonsVisible = false;
            }
        }

        protected override void ColorPickerVM_AniDataChangedEvent(LightingAnimationData obj)
        {
            if (_model.IsDDR5)
            {
                // For effect index 3 on DDR5, once only two or fewer custom colors remain every
                // delete button is hidden, so the list cannot shrink below that.
                if (obj.Effect == 3 && obj.CustomColors.Count <= 2)
                {
                    foreach (var btn in AniColorPickerVM.AddDelColorButtonCollection)
                    {
                        ((KBLightingAniMenuItem)btn).MenuDeleteBtnVisibility = false;
                    }
                }
            }
            else
            {
                // For non-DDR5 effect 0, the direction setting is shown only for themes other than
                // Widget.
                if (obj.Effect == 0)
                {
                    AniColorPickerVM.DirectionSettingVisible = obj.Theme != CommonAnimationTheme.Widget;
                    AniColorPickerVM.AddDelColorButtonsVisible = false;
                }
            }

            EnableApplyDiscardButton();
            // The preview animation restarts with the edited data on every change, after the
            // buttons are updated.
            SelectedZoneItem.StartAnimation(obj);
        }

        protected override void RefreshZoneUI(LightingZoneData data, LightingZoneItem item)
        {
            // Acts only for the memory lighting type and a non-null item; any other mode leaves
            // the item unchanged.
            if (_lightingType == LightingType.Memory && item != null)
            {
                var lightingData = data;
                switch (lightingData.Mode)
                {
                    case LightingMode.Static:
                        {
                            item.StopAnimation();
                            item.AniBrush = lightingData.Color;
                        }
                        break;
                    case LightingMode.Animation:
                        {
                            // Uses the zone's saved customization for the current effect when one
                            // exists and otherwise falls back to the factory default for that
                            // effect index.
                            item.StartAnimation(lightingData.EffectList.ContainsKey(lightingData.Effect) ? lightingData.EffectList[lightingData.Effect] : lightingData.DefaultEffectList[lightingData.Effect]);
                        }
                        break;
                    case LightingMode.Off:
                        {
                            item.StopAnimation();
                            // The Off state is previewed as a gray brush.
                            item.AniBrush = System.Windows.Media.Brushes.Gray;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        protected override async Task CommonButtonClick(object param)
        {
            // An unrecognized parameter leaves btnAction at the enum's default value and does not
            // throw.
            Enum.TryParse(param as string, out KeyboardLightingConsts.CommonButtonActions btnAction);
            switch (btnAction)
            {
                case KeyboardLightingConsts.CommonButtonActions.Reset:
                    // Reset rebuilds the zone as an animation on the default effect (3 on Arcane
                    // devices, otherwise 0) and throws away all saved per-effect customizations.
                    // The list then holds only a clone of that effect's default, so editing it
                    // leaves the default untouched.
                    SelectedZoneData.Mode = LightingMode.Animation;
                    SelectedZoneData.Color = SelectedZoneData.DefaultColor;
                    SelectedZoneData.Effect = SnowballLightingHelper.IsArcane ? 3 : 0;
                    SelectedZoneData.EffectList = new Dictionary<int, LightingAnimationData>();
                    SelectedZoneData.EffectList.Add(SelectedZoneData.Effect, SelectedZoneData.DefaultEffectList[SelectedZoneData.Effect].Clone());
                    // Reset writes to the hardware and moves the applied snapshot at once, so
                    // afterwards there is nothing to discard.
                    SyncZoneData(SelectedZoneData, AppliedZoneData);
                    SetMemoryLighting(SelectedZoneData);
                    CurrentMode = SelectedZoneData.Mode;
                    SendLightingChangeData();
                    OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
                    break;
                case KeyboardLightingConsts.CommonButtonActions.Discard:
                    // Discard copies the snapshot back into the editable copy and republishes the
                    // mode; nothing is written to the model.
                    SyncZoneData(AppliedZoneData, SelectedZoneData);
                    CurrentMode = AppliedZoneData.Mode;
                    SendLightingChangeData();
                    break;
                case KeyboardLightingConsts.CommonButtonActions.Apply:
                    {
                        // Apply moves the snapshot first, so the button check after the switch
                        // sees both copies equal and disables Apply and Discard.
                        SyncZoneData(SelectedZoneData, AppliedZoneData);
                        SetMemoryLighting(SelectedZoneData);
                        OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
                        OmenPubSubEventBase<AppRatingConditionMetEvent, AppRatingConditionType>.Instance.Publish(AppRatingConditionType.Hardware);
                    }
                    break;
                default:
                    break;
            }

            EnableApplyDiscardButton();
            // Awaits a completed task only so the override can keep its async Task signature; all
            // work above runs synchronously.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Copies the mode and then only the data that mode uses: Static copies the color and
        /// Animation copies the effect index and a clone of its data. Other modes copy just the
        /// mode. The source must hold an EffectList entry for its current effect. Cloning keeps
        /// later edits on one copy out of the other.
        /// </summary>
        protected void SyncZoneData(LightingZoneData source, LightingZoneData target)
        {
            target.Mode = source.Mode;
            switch (target.Mode)
            {
                case LightingMode.Static:
                    target.Color = source.Color;
                    break;
                case LightingMode.Animation:
                    target.Effect = source.Effect;
                    if (target.EffectList.ContainsKey(target.Effect))
                    {
                        target.EffectList[target.Effect] = source.EffectList[source.Effect].Clone();
                    }
                    else
                    {
                        target.EffectList.Add(target.Effect, source.EffectList[source.Effect].Clone());
                    }

                    break;
                default:
                    break;
            }
        }

        protected override void EnableApplyDiscardButton()
        {
            // Both buttons start disabled and are enabled only when a difference is found below;
            // matching Off modes leave them disabled.
            CommonButtonDataContext.ApplyButton.MenuEnabled = false;
            CommonButtonDataContext.DiscardButton.MenuEnabled = false;
            if (SelectedZoneData.Mode != AppliedZoneData.Mode)
            {
                CommonButtonDataContext.ApplyButton.MenuEnabled = true;
                CommonButtonDataContext.DiscardButton.MenuEnabled = true;
                return;
            }

            switch (SelectedZoneData.Mode)
            {
                case LightingMode.Static:
                    // Colors are compared by their string form, so "#FFFF0000" against "#FF00FF00"
                    // enables the buttons and two brushes with the same color do not.
                    bool isSelectedZoneColorChanged = SelectedZoneData.Color.ToString() != AppliedZoneData.Color.ToString();
                    CommonButtonDataContext.ApplyButton.MenuEnabled = isSelectedZoneColorChanged;
                    CommonButtonDataContext.DiscardButton.MenuEnabled = isSelectedZoneColorChanged;
                    break;
                case LightingMode.Animation:
                    if (SelectedZoneData.Effect != AppliedZoneData.Effect)
                    {
                        CommonButtonDataContext.ApplyButton.MenuEnabled = true;
                        CommonButtonDataContext.DiscardButton.MenuEnabled = true;
                        return;
                    }

                    // Either copy may lack a saved entry for its effect, so each side falls back
                    // to the effect's default before the value comparison.
                    var appliedEffectData = AppliedZoneData.EffectList.ContainsKey(AppliedZoneData.Effect) ? AppliedZoneData.EffectList[AppliedZoneData.Effect] : AppliedZoneData.DefaultEffectList[AppliedZoneData.Effect];
                    var selectedEffectData = SelectedZoneData.EffectList.ContainsKey(SelectedZoneData.Effect) ? SelectedZoneData.EffectList[SelectedZoneData.Effect] : SelectedZoneData.DefaultEffectList[SelectedZoneData.Effect];
                    if (!appliedEffectData.EqualData(selectedEffectData))
                    {
                        CommonButtonDataContext.ApplyButton.MenuEnabled = true;
                        CommonButtonDataContext.DiscardButton.MenuEnabled = true;
                        return;
                    }

                    break;
            }
        }

        protected override void ReceiveLightingChangedData(LightingChangedData obj)
        {
            // Index -1 marks a page-wide message: with a real mode it switches the editable mode
            // and turns off brightness control for Off.
            if (obj.Index == -1 && obj.LightingMode != LightingMode.None)
            {
                SelectedZoneData.Mode = obj.LightingMode;
                CurrentMode = obj.LightingMode;
                BrightnessChangeEnable = obj.LightingMode != LightingMode.Off;
            }
            else if (obj.LightingMode == LightingMode.None && obj.Index == -1)
            {
                // A brightness-only message is written to the model immediately and does not wait
                // for Apply.
                SelectedZoneData.Brightness = obj.BrightnessLevel;
                _model.SetLEDBrightness(SelectedZoneData.Brightness);
            }

            EnableApplyDiscardButton();
        }

        protected override void UpdateUIConfiguration(LightingChangedData obj)
        {
            // A null message is ignored; otherwise a fixed configuration is sent regardless of its
            // contents.
            if (obj == null)
            {
                return;
            }

            // Marked as a UI-configuration message from the Memory broadcaster, the filter in
            // OnNavigatedTo keeps it from reaching this view's own ReceiveLightingChangedData.
            var data = new LightingChangedData()
            {
                LightingType = LightingType.Memory,
                UpdateUIConfiguration = true,
                ComboBoxVisible = false,
                BrightnessVisible = true,
                Broadcaster = Broadcaster.Memory
            };
            OmenPubSubEventBase<ArticunoLightingEvent<LightingChangedData>, LightingChangedData>.Instance.Publish(data);
        }

        // Send LightingChange Event
        protected override void SendLightingChangeData()
        {
            // Reading WarningPageVisible here can trigger its lazy support check, and BlockSetting
            // carries it so listeners can lock the settings when memory lighting is unsupported.
            var data = new LightingChangedData()
            {
                LightingType = LightingType.Memory,
                Index = 0,
                LightingMode = SelectedZoneData.Mode,
                BrightnessLevel = SelectedZoneData.Brightness,
                BlockSetting = WarningPageVisible,
                Broadcaster = Broadcaster.Memory,
            };
            OmenPubSubEventBase<ArticunoLightingEvent<LightingChangedData>, LightingChangedData>.Instance.Publish(data);
            // Brightness is enabled from CurrentMode, not from the published mode, so callers set
            // CurrentMode first as OnNavigatedTo and CommonButtonClick do.
            BrightnessChangeEnable = CurrentMode != LightingMode.Off;
            UpdateModeCheckedStatus(ModeMenuCollection);
        }

        public LightingZoneData GetMemoryLightingData()
        {
            // Builds a fresh zone from separate model reads, and IsInstall is always true for this
            // zone.
            var result = new LightingZoneData();
            result.Mode = _model.GetLightingMode();
            result.Brightness = _model.GetLEDBrightness();
            result.DefaultColor = _model.GetStaticData().DefaultColor;
            result.Color = _model.GetStaticData().Color;
            result.DefaultEffectList = _model.GetAnimationData().DefaultEffectList;
            result.Effect = _model.GetAnimationData().Effect;
            result.EffectList = _model.GetAnimationData().EffectList;
            result.IsInstall = true;
            return result;
        }

        /// <summary>
        /// Writes only the part the mode needs; modes other than Off, Static and Animation write
        /// nothing, and Animation requires an EffectList entry for the current effect.
        /// </summary>
        public void SetMemoryLighting(LightingZoneData data)
        {
            LightingMode mode = data.Mode;
            switch (mode)
            {
                case LightingMode.Off:
                    _model.SetOffData();
                    break;
                case LightingMode.Static:
                    var s = new StaticModeData()
                    {
                        Color = data.Color
                    };
                    _model.SetStaticData(s);
                    break;
                case LightingMode.Animation:
                    _model.SetAnimationData(data.EffectList[data.Effect]);
                    break;
            }
        }

        public void WarningLinkClick()
        {
            // Opens the support page through the shell, which hands it to the system's default
            // handler.
            Process.Start(new ProcessStartInfo("https://support.vendor.example/drivers") { UseShellExecute = true });
        }
        #endregion

        #region Field
        private IMemoryLightingModel _model;
        /// <summary>
        /// The single on-screen zone item that every preview call in this class updates.
        /// </summary>
        private MemoryLightingItem _memoryLightingItem = new();
        /// <summary>
        /// Editable copy of the zone, which the picker events and incoming messages change.
        /// </summary>
        private LightingZoneData _memoryLightingData = new();
        /// <summary>
        /// Snapshot of what was last read from or written to the model, used by Discard and the
        /// button comparison.
        /// </summary>
        private LightingZoneData _appliedLightingData = new();
        private readonly List<CommonAnimationTheme> _defaultThemeList = new() { CommonAnimationTheme.Widget, CommonAnimationTheme.Lattice, CommonAnimationTheme.Stripe, CommonAnimationTheme.Bokeh };
        private readonly List<CommonAnimationTheme> _arcaneThemeList = new() { CommonAnimationTheme.Frame, CommonAnimationTheme.Widget, CommonAnimationTheme.Lattice, CommonAnimationTheme.Stripe, CommonAnimationTheme.Bokeh };
        /// <summary>
        /// Nullable so an unset value can be told apart from false and filled in lazily by
        /// WarningPageVisible.
        /// </summary>
        private bool? _warningPageVisible;
        /// <summary>
        /// Default image, replaced in the constructor for DDR5 and for the alternate supported
        /// hardware.
        /// </summary>
        private string _memoryImage = "pack://application:,,,/IXVEVO.Omen.ArticunoLightingModule;component/Assets/img_kingston_fury.png";
        private LEDBrightnessLevel _brightnessLevel = LEDBrightnessLevel.Brightness_25;
        /// <summary>
        /// Cleared after every BrightnessLevel set; while true it stops that setter from
        /// publishing.
        /// </summary>
        private bool _isUpdating;
        #endregion
    }
}
