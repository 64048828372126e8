/*
 * Backs the animation-mode lighting editor for one tracer lighting zone. The constructor builds
 * bindable menu collections: effect combo boxes for wake and sleep, scheme and theme buttons,
 * system-vitals buttons, four colour slots, colour swatches, bass/treble toggles and
 * Discard/Apply. Each entry is wired to a lazily created Prism command. The effect being edited is
 * a ZoneData taken from the model's cache for the current wake/sleep mode and zone; CurrentEffect
 * stays null until OnModeSelected or Discard runs ReInitialEffectTable. SetCurrentEffect then sets
 * the visibility flags and selections for that effect type. Every edit changes CurrentEffect in
 * place and calls SubmitCurrentSetting, which publishes it and re-enables Apply/Discard by
 * comparing it with the model's origin data.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.TracerLightingModule.Enums;
using IXVEVO.Omen.TracerLightingModule.Models;
using IXVEVO.Omen.TracerLightingModule.Properties;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.TracerLightingModule.ViewModels
{
    /// <summary>
    /// Passes MenuMode.Animation to the base class, and OnModeSelected compares against that mode
    /// before reloading effect data. Colour-picker state (HueThumbColor, selectedZoneItem,
    /// UpdateColorPickerValue) lives in the base class; this class writes picker results back into
    /// the selected colour slot.
    /// </summary>
    public class TracerLightingAnimationControlViewModel : TracerLightingBaseControlViewModel
    {
        /// <summary>
        /// Each command property builds its DelegateCommand on first read and caches it in its
        /// backing field. Menu items created in the constructor therefore hold the same instance
        /// the view binds to later.
        /// </summary>
        public Prism.Commands.DelegateCommand<IXVEVO.Omen.Core.UI.Common.Models.ComboBoxMenuItem> ComboBoxSelectedChangeCommand {
            get {
                return this._comboBoxSelectedChangeCommand ?? (this._comboBoxSelectedChangeCommand = new Prism.Commands.DelegateCommand<IXVEVO.Omen.Core.UI.Common.Models.ComboBoxMenuItem>(new System.Action<IXVEVO.Omen.Core.UI.Common.Models.ComboBoxMenuItem>(this.EffectChange)));
            }
        }

        public Prism.Commands.DelegateCommand<string> SchemeButtonClickCommand {
            get {
                return this._schemeButtonClickCommand ?? (this._schemeButtonClickCommand = new Prism.Commands.DelegateCommand<string>(new System.Action<string>(this.SchemeButtonClick)));
            }
        }

        public Prism.Commands.DelegateCommand<string> ThemesMenuClickCommand {
            get {
                return this._themesMenuClickCommand ?? (this._themesMenuClickCommand = new Prism.Commands.DelegateCommand<string>(new System.Action<string>(this.ThemesButtonClick)));
            }
        }

        public Prism.Commands.DelegateCommand<string> SystemVitals_SchemeCommand {
            get {
                return this._schemeVitals_SchemeCommand ?? (this._schemeVitals_SchemeCommand = new Prism.Commands.DelegateCommand<string>(new System.Action<string>(this.SystemVitals_SchemeButtonClick)));
            }
        }

        public Prism.Commands.DelegateCommand<string> SystemVitals_ThemeCommand {
            get {
                return this._systemVitals_ThemeCommand ?? (this._systemVitals_ThemeCommand = new Prism.Commands.DelegateCommand<string>(new System.Action<string>(this.SystemVitals_ThemeButtonClick)));
            }
        }

        public Prism.Commands.DelegateCommand<string> AniAddDeleteColorCheckedCommand {
            get {
                return this._aniAddDeleteColorCheckedCommand ?? (this._aniAddDeleteColorCheckedCommand = new Prism.Commands.DelegateCommand<string>(new System.Action<string>(this.OnAniAddDeleteBtnChecked)));
            }
        }

        public Prism.Commands.DelegateCommand<string> AniAddColorClickCommand {
            get {
                return this._aniAddColorClickCommand ?? (this._aniAddColorClickCommand = new Prism.Commands.DelegateCommand<string>(new System.Action<string>(this.OnAniAddColorClick)));
            }
        }

        public Prism.Commands.DelegateCommand<string> AniDeleteColorClickCommand {
            get {
                return this._aniDeleteColorClickCommand ?? (this._aniDeleteColorClickCommand = new Prism.Commands.DelegateCommand<string>(new System.Action<string>(this.OnAniDeleteClick)));
            }
        }

        public Prism.Commands.DelegateCommand<string> ColorPickerClickCommand {
            get {
                // Built from a string action, so it binds to a ColorPickerSelChanged overload
                // taking a string, not to the enum override further down.
                return this._colorPickerClickCommand ?? (this._colorPickerClickCommand = new Prism.Commands.DelegateCommand<string>(new System.Action<string>(this.ColorPickerSelChanged)));
            }
        }

        public Prism.Commands.DelegateCommand<string> ColorClick {
            get {
                return this._ColorButtonClickCommand ?? (this._ColorButtonClickCommand = new Prism.Commands.DelegateCommand<string>(new System.Action<string>(this.ColorButtonClick)));
            }
        }

        public Prism.Commands.DelegateCommand<object> AudioPulseButtonClickCommand {
            get {
                // The Action<object> delegate selects the BassTrebleButtonClick overload taking
                // object, which parses MenuData. It does not select the overload taking
                // SelectedZoneMenuItem.
                return this._audioPulseButtonClickCommand ?? (this._audioPulseButtonClickCommand = new Prism.Commands.DelegateCommand<object>(new Action<object>(this.BassTrebleButtonClick)));
            }
        }

        /// <summary>
        /// Both the Discard and Apply buttons share this command; ApplyDiscardClick tells them
        /// apart by the CommonButtonActions name in the parameter.
        /// </summary>
        private DelegateCommand<string> ApplyDiscardCommand {
            get {
                return this._applyDiscardCommand ?? (this._applyDiscardCommand = new Prism.Commands.DelegateCommand<string>(new Action<string>(this.ApplyDiscardClick)));
            }
        }

        private DelegateCommand<string> TooltipCommand {
            get {
                // ToolTipButtonClick takes object, and delegate contravariance lets it fill an
                // Action<string>; the parameter itself is ignored.
                return this._tooltipCommand ?? (this._tooltipCommand = new Prism.Commands.DelegateCommand<string>(new Action<string>(this.ToolTipButtonClick)));
            }
        }

        private DelegateCommand<string> TooltipCloseCommand {
            get {
                return this._tooltipCloseCommand ?? (this._tooltipCloseCommand = new Prism.Commands.DelegateCommand<string>(new Action<string>(this.TipCloseButtonClick)));
            }
        }

        /// <summary>
        /// Resolved through the cache dictionaries on every read rather than stored, so after
        /// Discard replaces the zone's entry the next read already sees the replacement. It throws
        /// if the cache lacks the current wake/sleep mode or zone key.
        /// </summary>
        private ZoneDataCollection CurrentCacheCollection {
            get {
                return this.CurrentModel.GetCacheData()[this.CurrentWakeSleepMode].ZoneDataCollection[this.CurrentZone];
            }
        }

        /// <summary>
        /// Holds the same ZoneData instance stored in EffectTable under CurrentEffectIndex, so
        /// every handler that edits it also edits that table entry. It is null until
        /// ReInitialEffectTable runs, which is why the Speed setter checks for null.
        /// </summary>
        protected ZoneData CurrentEffect { get; set; }

        /// <summary>
        /// Only builds UI collections and labels; no effect data is loaded here. Menu-building
        /// helpers read command properties, which create their commands on demand, so they can run
        /// in any order.
        /// </summary>
        public TracerLightingAnimationControlViewModel(IAnalyticsService analyticsService, ITracerLightingControlModel model) : base(analyticsService, model, MenuMode.Animation)
        {
            this.WakeEffectComboBox = this.GetWakeEffectComboBox();
            // The sleep combo is built after the wake combo, so _comboboxActualWidth holds the
            // sleep combo's width when the constructor finishes. UpdateWakeSleepCombo later copies
            // the visible combo's width back into it.
            this.SleepEffectComboBox = this.GetSleepEffectComboBox();
            this.SchemeButtonCollection = this.GetSchemeButtonCollection();
            this.SystemVitalsScheme_Collection = this.GetSystemVitalsSchemeButtonCollection();
            this.ThemeButtonCollection = this.GetThemeButtonCollection();
            this.SystemVitalsTheme_Collection = this.GetSystemVitalsGradientButtonCollection();
            this.SpeedMenuLabel = Resources.Text_Speed;
            this.SlowMenuLabel = Resources.Text_Slow;
            this.MediumMenuLabel = Resources.Text_Medium;
            this.FastMenuLabel = Resources.Text_Fast;
            this.AddDelColorButtonCollection = this.GetAniAddDelColorButtonCollection();
            this.ColorPickerBasicBtn = this.GetColorPickerBasicBtn();
            this.ColorPickerAdvancedBtn = this.GetColorPickerAdvBtn();
            this.ColorButtonCollection = this.GetColorButtonCollection();
            this.BorderHeight = 21.0;
            this.BorderWidth = 48.0;
            this.HueSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-hue-gradient.png";
            this.BrightSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-gradient.png";
            this.SelectionButtonCollection = this.GetBassTrebleButtonCollection();
            this.CommonButtonCollection = this.GetCommonButtonCollection();
            // InfoPopup and ComboboxTipButton must exist before UpdatetoolTip runs, because that
            // method writes into both without null checks.
            this.InfoPopup = this.GetDefaultInfoPopup();
            this.ComboboxTipButton = this.GetDefaultTooltipButton();
        }

        /// <summary>
        /// Reloads the edit state from the cache: the stored effect mode, the per-mode ZoneData
        /// table, and the current effect. It then lets SetCurrentEffect rebuild visibility,
        /// selections and the Apply/Discard state. Called when this mode is selected and after
        /// Discard.
        /// </summary>
        private void ReInitialEffectTable()
        {
            this.CurrentEffectIndex = this.CurrentCacheCollection.AnimationLightingIndex;
            this.EffectTable = this.CurrentCacheCollection.GetAnimationObj();
            // Throws KeyNotFoundException if the table from GetAnimationObj has no entry for the
            // cached effect mode.
            this.CurrentEffect = this.EffectTable[this.CurrentEffectIndex];
            this.SetCurrentEffect(this.CurrentEffectIndex);
        }

        /// <summary>
        /// The five entries are in the order Breathing, ColorLoop, Blinking, AudioPulse,
        /// SystemVitals, matching AnimationComboTable positions 0 to 4. UpdateWakeSleepCombo
        /// selects the entry by those positions, and EffectChange parses MenuData back into
        /// TracerLightIngMode.
        /// </summary>
        private ComboBoxMenuItem GetWakeEffectComboBox()
        {
            ComboBoxMenuItem comboObj = new ComboBoxMenuItem {
                MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Effect,
                MenuStyle = Application.Current.Resources["ComboBoxStyle1"] as System.Windows.Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle1"] as System.Windows.Style,
                MenuSelectionChangedCommand = this.ComboBoxSelectedChangeCommand,
                MenuItemsSource = new ObservableCollection<IMenuItem>()
                {
                    new MenuItem
                    {
                        MenuName = Resources.Text_Breathing,
                        MenuData = TracerLightIngMode.Breathing.ToString()
                    },
                    new MenuItem
                    {
                        MenuName = Resources.Text_ColorCycle,
                        MenuData = TracerLightIngMode.ColorLoop.ToString()
                    },
                    new MenuItem
                    {
                        MenuName = Resources.Text_Blinking,
                        MenuData = TracerLightIngMode.Blinking.ToString()
                    },
                    new MenuItem
                    {
                        MenuName = Resources.Text_AudioPulse,
                        MenuData = TracerLightIngMode.AudioPulse.ToString()
                    },
                    new MenuItem
                    {
                        MenuName = Resources.Text_SystemVitals,
                        MenuData = TracerLightIngMode.SystemVitals.ToString()
                    }
                }
            };
            // The width is computed from the item names just added, then copied onto the combo,
            // because CountingMaxLengthOfCombo reports through the shared field rather than a
            // return value.
            this.CountingMaxLengthOfCombo(comboObj);
            comboObj.MenuWidth = this._comboboxActualWidth;
            return comboObj;
        }

        /// <summary>
        /// Sets _comboboxActualWidth to 11 times the longest item name in characters, with a floor
        /// of 19 characters. For example, a longest name of 12 characters gives 19 × 11 = 209, and
        /// a 25-character name gives 25 × 11 = 275. An item with a null MenuName throws.
        /// </summary>
        private void CountingMaxLengthOfCombo(ComboBoxMenuItem comboObj)
        {
            int member = 19;
            foreach (IMenuItem item in comboObj.MenuItemsSource)
            {
                int length = item.MenuName.Length;
                if (length > member)
                {
                    member = length;
                }
            }
            this._comboboxActualWidth = 11 * member;
        }

        /// <summary>
        /// Offers only Breathing, ColorLoop and Blinking. Their positions 0 to 2 coincide with the
        /// first three AnimationComboTable values.
        /// </summary>
        private ComboBoxMenuItem GetSleepEffectComboBox()
        {
            ComboBoxMenuItem comboObj = new ComboBoxMenuItem {
                MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Effect,
                MenuStyle = Application.Current.Resources["ComboBoxStyle1"] as System.Windows.Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle1"] as System.Windows.Style,
                MenuSelectionChangedCommand = this.ComboBoxSelectedChangeCommand,
                MenuItemsSource = new ObservableCollection<IMenuItem>()
                {
                    new MenuItem
                    {
                        MenuName = Resources.Text_Breathing,
                        MenuData = TracerLightIngMode.Breathing.ToString()
                    },
                    new MenuItem
                    {
                        MenuName = Resources.Text_ColorCycle,
                        MenuData = TracerLightIngMode.ColorLoop.ToString()
                    },
                    new MenuItem
                    {
                        MenuName = Resources.Text_Blinking,
                        MenuData = TracerLightIngMode.Blinking.ToString()
                    }
                }
            };
            this.CountingMaxLengthOfCombo(comboObj);
            comboObj.MenuWidth = this._comboboxActualWidth;
            return comboObj;
        }

        /// <summary>
        /// UpdateSchemeChecked indexes this collection by the numeric value of KbColorScheme. The
        /// item order therefore has to follow that enum's values. Themes starts checked.
        /// </summary>
        private ObservableCollection<IMenuItem> GetSchemeButtonCollection()
        {
            return new ObservableCollection<IMenuItem>()
            {
                new KBLightingMenuItem
                {
                    MenuName = Resources.Text_Themes,
                    MenuCommand = this.SchemeButtonClickCommand,
                    MenuData = KeyboardLightingConsts.KbColorScheme.Themes.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as System.Windows.Style,
                    MenuChecked = true,
                    MenuGroupName = "TracerLightingAniColorScheme"
                },
                new KBLightingMenuItem
                {
                    MenuName = Resources.Text_Custom,
                    MenuCommand = this.SchemeButtonClickCommand,
                    MenuData = KeyboardLightingConsts.KbColorScheme.Custom.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as System.Windows.Style,
                    MenuChecked = false,
                    MenuGroupName = "TracerLightingAniColorScheme"
                }
            };
        }

        /// <summary>
        /// SystemVitalsComboTable maps each Enums.SystemVitals value to a position in this
        /// collection (CpuUtilization 0 through GpuTemperature 3), so the order here must stay in
        /// step with that table.
        /// </summary>
        private ObservableCollection<IMenuItem> GetSystemVitalsSchemeButtonCollection()
        {
            return new ObservableCollection<IMenuItem>()
            {
                new KBLightingMenuItem
                {
                    MenuName = Resources.Text_CPU_Utilization,
                    MenuCommand = this.SystemVitals_SchemeCommand,
                    MenuData = Enums.SystemVitals.CpuUtilization.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as System.Windows.Style,
                    MenuVisibility = true,
                    MenuChecked = true,
                    MenuGroupName = "TracerLightingSystemVitalScheme"
                },
                new KBLightingMenuItem
                {
                    MenuName = Resources.Text_CPU_Temperature,
                    MenuCommand = this.SystemVitals_SchemeCommand,
                    MenuData = Enums.SystemVitals.CpuTemperature.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as System.Windows.Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = "TracerLightingSystemVitalScheme"
                },
                new KBLightingMenuItem
                {
                    MenuName = Resources.Text_GPU_Utilization,
                    MenuCommand = this.SystemVitals_SchemeCommand,
                    MenuData = Enums.SystemVitals.GpuUtilization.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as System.Windows.Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = "TracerLightingSystemVitalScheme"
                },
                new KBLightingMenuItem
                {
                    MenuName = Resources.Text_GPU_Temperature,
                    MenuCommand = this.SystemVitals_SchemeCommand,
                    MenuData = Enums.SystemVitals.GpuTemperature.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as System.Windows.Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = "TracerLightingSystemVitalScheme"
                }
            };
        }

        /// <summary>
        /// UpdateThemeChecked addresses these by fixed position: Galaxy 0, Volcano 1, Jungle 2,
        /// Ocean 3. UpdateThemeVisibility toggles only position 0, so inserting or reordering items
        /// changes which theme those methods affect.
        /// </summary>
        private ObservableCollection<IMenuItem> GetThemeButtonCollection()
        {
            return new ObservableCollection<IMenuItem>()
            {
                new KBLightingMenuItem
                {
                    MenuName = Resources.Text_Galaxy,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-galaxy-gradient.png",
                    MenuCommand = this.ThemesMenuClickCommand,
                    MenuData = KeyboardLightingConsts.KbThemes.Galaxy.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as System.Windows.Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = "TracerLightingThemes"
                },
                new KBLightingMenuItem
                {
                    MenuName = Resources.Text_Volcano,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-volcano-gradient.png",
                    MenuCommand = this.ThemesMenuClickCommand,
                    MenuData = KeyboardLightingConsts.KbThemes.Volcano.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as System.Windows.Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = "TracerLightingThemes"
                },
                new KBLightingMenuItem
                {
                    MenuName = Resources.Text_Jungle,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-jungle-gradient.png",
                    MenuCommand = this.ThemesMenuClickCommand,
                    MenuData = KeyboardLightingConsts.KbThemes.Jungle.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as System.Windows.Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = "TracerLightingThemes"
                },
                new KBLightingMenuItem
                {
                    MenuName = Resources.Text_Ocean,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-ocean-gradient.png",
                    MenuCommand = this.ThemesMenuClickCommand,
                    MenuData = KeyboardLightingConsts.KbThemes.Ocean.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as System.Windows.Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = "TracerLightingThemes"
                }
            };
        }

        /// <summary>
        /// UpdateSystemVitalsThemeChecked and SystemVitals_ThemeButtonClick index this collection
        /// by the numeric value of SystemVitalsPreset. Item order must follow that enum.
        /// </summary>
        private ObservableCollection<IMenuItem> GetSystemVitalsGradientButtonCollection()
        {
            return new ObservableCollection<IMenuItem>()
            {
                new KBLightingMenuItem
                {
                    MenuName = Resources.Text_Gradient1,
                    MenuImage = "/IXVEVO.Omen.TracerLightingModule;component/Assets/gradient-1.png",
                    MenuCommand = this.SystemVitals_ThemeCommand,
                    MenuData = SystemVitalsPreset.Gradient1.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as System.Windows.Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = "TracerLightingSystemVitalsThemes"
                },
                new KBLightingMenuItem
                {
                    MenuName = Resources.Text_Gradient2,
                    MenuImage = "/IXVEVO.Omen.TracerLightingModule;component/Assets/gradient-2.png",
                    MenuCommand = this.SystemVitals_ThemeCommand,
                    MenuData = SystemVitalsPreset.Gradient2.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as System.Windows.Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = "TracerLightingSystemVitalsThemes"
                }
            };
        }

        /// <summary>
        /// Four colour slots, the most colours the editor can show. The slot handlers int.Parse
        /// MenuData and subtract one, so these resource strings must contain the 1-based slot
        /// numbers. Only the first slot starts visible, and all start disabled until
        /// UpdateSelectedEditColor lays them out from the effect's colours.
        /// </summary>
        public ObservableCollection<IMenuItem> GetAniAddDelColorButtonCollection()
        {
            return new ObservableCollection<IMenuItem>()
            {
                new KBLightingAniMenuItem
                {
                    MenuName = Resources.Text_1,
                    MenuCommand = this.AniAddDeleteColorCheckedCommand,
                    MenuAddCommand = this.AniAddColorClickCommand,
                    MenuDeleteCommand = this.AniDeleteColorClickCommand,
                    MenuData = Resources.Text_1,
                    MenuVisibility = true,
                    MenuEnabled = false,
                    MenuGroupName = "TracerLightingAniDelColor",
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png"
                },
                new KBLightingAniMenuItem
                {
                    MenuName = Resources.Text_2,
                    MenuCommand = this.AniAddDeleteColorCheckedCommand,
                    MenuAddCommand = this.AniAddColorClickCommand,
                    MenuDeleteCommand = this.AniDeleteColorClickCommand,
                    MenuData = Resources.Text_2,
                    MenuVisibility = false,
                    MenuEnabled = false,
                    MenuGroupName = "TracerLightingAniDelColor",
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png"
                },
                new KBLightingAniMenuItem
                {
                    MenuName = Resources.Text_3,
                    MenuCommand = this.AniAddDeleteColorCheckedCommand,
                    MenuAddCommand = this.AniAddColorClickCommand,
                    MenuDeleteCommand = this.AniDeleteColorClickCommand,
                    MenuData = Resources.Text_3,
                    MenuVisibility = false,
                    MenuEnabled = false,
                    MenuGroupName = "TracerLightingAniDelColor",
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png"
                },
                new KBLightingAniMenuItem
                {
                    MenuName = Resources.Text_4,
                    MenuCommand = this.AniAddDeleteColorCheckedCommand,
                    MenuAddCommand = this.AniAddColorClickCommand,
                    MenuDeleteCommand = this.AniDeleteColorClickCommand,
                    MenuData = Resources.Text_4,
                    MenuVisibility = false,
                    MenuEnabled = false,
                    MenuGroupName = "TracerLightingAniDelColor",
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png"
                }
            };
        }

        /// <summary>
        /// Basic and Advanced share a group name and the base class's AdvBasicModeChange command.
        /// Basic starts checked.
        /// </summary>
        public IMenuItem GetColorPickerBasicBtn()
        {
            return new MenuItem
            {
                MenuName = Resources.Text_Basic,
                MenuCommand = this.AdvBasicModeChange,
                MenuData = KeyboardLightingConsts.ColorPicker.Basic.ToString(),
                MenuChecked = true,
                MenuGroupName = "TracerBasicAdvAnimation"
            };
        }

        public IMenuItem GetColorPickerAdvBtn()
        {
            return new MenuItem
            {
                MenuName = Resources.Text_Advanced,
                MenuCommand = this.AdvBasicModeChange,
                MenuData = KeyboardLightingConsts.ColorPicker.Advanced.ToString(),
                MenuChecked = false,
                MenuGroupName = "TracerBasicAdvAnimation"
            };
        }

        /// <summary>
        /// ShowApplyBtn reads this collection by position: Discard at 0 and Apply at 1. Swapping
        /// the two items swaps their enable rules.
        /// </summary>
        public ObservableCollection<IMenuItem> GetCommonButtonCollection()
        {
            return new ObservableCollection<IMenuItem>()
            {
                this.GetMenuItem(Resources.Text_Discard, this.ApplyDiscardCommand, KeyboardLightingConsts.CommonButtonActions.Discard.ToString(), Application.Current.Resources["StyleIntelOCButton"] as System.Windows.Style, string.Empty, true),
                this.GetMenuItem(Resources.Text_Apply, this.ApplyDiscardCommand, KeyboardLightingConsts.CommonButtonActions.Apply.ToString(), Application.Current.Resources["StyleIntelOCButton"] as System.Windows.Style, string.Empty, true)
            };
        }

        /// <summary>
        /// Creates one swatch per string in ColorPickerConsts.ColorList. MenuData keeps the
        /// original string, so ColorButtonClick converts the same text again when the swatch is
        /// clicked.
        /// </summary>
        private ObservableCollection<IMenuItem> GetColorButtonCollection()
        {
            ObservableCollection<IMenuItem> vms = new ObservableCollection<IMenuItem>();
            foreach (string i in ColorPickerConsts.ColorList)
            {
                vms.Add(new ColorPickerMenuItem
                {
                    MenuColor = (SolidColorBrush)(KBAdvColorConverter.conv.ConvertFromString(i)),
                    MenuCommand = this.ColorClick,
                    MenuData = i,
                    MenuStyle = Application.Current.Resources["BorderColorButtonStyle"] as System.Windows.Style,
                    MenuGroupName = "TracerColorBtn_Animation",
                    AutomationPropertyName = i + Resources.Text_Color
                });
            }
            return vms;
        }

        /// <summary>
        /// Bass and treble toggles are indexed by the numeric value of AudioPulse, in
        /// UpdateBassTrebleChecked and in the click handler. BASS must therefore stay first and
        /// TREBLE second. Both start unchecked.
        /// </summary>
        public ObservableCollection<KBLightingInfoValue> GetBassTrebleButtonCollection()
        {
            return new ObservableCollection<KBLightingInfoValue>()
            {
                new KBLightingInfoValue()
                {
                    curcolor = new SelectedZoneMenuItem
                    {
                        MenuLightingCommand = this.AudioPulseButtonClickCommand,
                        MenuData = AudioPulse.BASS.ToString(),
                        MenuTag = 0,
                        MenuStyle = ResourceHelper.ResourceDictionary["TracerToggleCurColor"] as System.Windows.Style,
                        MenuName = Resources.Text_Bass,
                        MenuGroupName = "TracerLightingBassTreble",
                        MenuChecked = false
                    }
                },
                new KBLightingInfoValue()
                {
                    curcolor = new SelectedZoneMenuItem
                    {
                        MenuLightingCommand = this.AudioPulseButtonClickCommand,
                        MenuData = AudioPulse.TREBLE.ToString(),
                        MenuTag = 0,
                        MenuStyle = ResourceHelper.ResourceDictionary["TracerToggleCurColor"] as System.Windows.Style,
                        MenuName = Resources.Text_Treble,
                        MenuGroupName = "TracerLightingBassTreble",
                        MenuChecked = false
                    }
                }
            };
        }

        public ObservableCollection<KBLightingInfoValue> SelectionButtonCollection {
            get {
                return this._bassTrebleButtonCollection;
            }
            set {
                SetProperty(ref this._bassTrebleButtonCollection, value, "SelectionButtonCollection");
            }
        }

        /// <summary>
        /// Lets the base class handle the Basic/Advanced switch first, then refreshes the picker
        /// from the selected colour so the newly shown picker displays it.
        /// </summary>
        protected override void ColorPickerSelChanged(KeyboardLightingConsts.ColorPicker obj)
        {
            base.ColorPickerSelChanged(obj);
            base.UpdateColorPickerValue();
        }

        /// <summary>
        /// Starts from the defaults for colour-based effects (scheme picker, scheme buttons, speed
        /// and colour slots shown; theme and system-vitals buttons hidden), then adjusts per
        /// effect. AudioPulse hides speed, schemes and slots but selects slot 0, so picker edits go
        /// to the first colour. SystemVitals swaps the colour controls for the vitals scheme and
        /// gradient buttons. Both of these publish directly. The remaining effects publish through
        /// the Speed setter instead.
        /// </summary>
        protected virtual void SetCurrentEffect(TracerLightIngMode effectType)
        {
            // Throws KeyNotFoundException if EffectTable has no ZoneData for this effect type.
            this.CurrentEffect = this.EffectTable[effectType];
            this.SchemePickerVisible = true;
            this.SchemeButtonsVisible = true;
            this.ThemeButtonsVisible = false;
            this.OtherSettingVisible = true;
            this.SizeSettingVisible = false;
            this.DirectionSettingVisible = false;
            this.AddDelColorButtonsVisible = true;
            this.SystemVitalsSchemeButtonsVisible = false;
            this.SystemVitalsThemeButtonsVisible = false;
            if (TracerLightIngMode.AudioPulse == effectType)
            {
                this.OtherSettingVisible = false;
                this.SchemeButtonsVisible = false;
                this.AddDelColorButtonsVisible = false;
                this.UpdateBassTrebleChecked();
                // Selecting slot 0 sets selectedZoneItem and selectedZoneItemIndex to the first
                // colour, which the hue, brightness and swatch handlers then write into.
                this.UpdateSelectedEditColor(0);
                this.SubmitCurrentSetting();
            }
            else if (TracerLightIngMode.SystemVitals == effectType)
            {
                this.SchemePickerVisible = false;
                this.SchemeButtonsVisible = false;
                this.OtherSettingVisible = false;
                this.ThemeButtonsVisible = false;
                this.AddDelColorButtonsVisible = true;
                this.SystemVitalsSchemeButtonsVisible = true;
                this.SystemVitalsThemeButtonsVisible = true;
                this.UpdateSystemVitalsSchemeChecked();
                this.UpdateSystemVitalsThemeChecked();
                this.SubmitCurrentSetting();
            }
            else
            {
                this.OtherSettingVisible = true;
                // Theme buttons appear only when the effect's stored scheme is Themes; with Custom
                // the user edits individual colour slots instead.
                if (this.CurrentEffect.AniModeInfo.Scheme == KeyboardLightingConsts.KbColorScheme.Themes)
                {
                    this.ThemeButtonsVisible = true;
                }
                this.UpdateSchemeChecked();
                this.UpdateThemeVisibility();
                this.UpdateThemeChecked();
                this.UpdateSelectedEditColor(0);
                // The Speed setter writes the value back into AniModeInfo and calls
                // SubmitCurrentSetting, so this assignment is what publishes the effect in this
                // branch.
                this.Speed = this.CurrentEffect.AniModeInfo.LedSpeed;
            }
            // The position comes from AnimationComboTable. AudioPulse and SystemVitals map to 3
            // and 4, which only the five-entry wake combo contains.
            int indexOfCombo = this.AnimationComboTable[effectType];
            this.UpdatetoolTip();
            this.UpdateWakeSleepCombo(indexOfCombo);
            this.ShowApplyBtn();
        }

        /// <summary>
        /// Enables the tooltip button and sets its text only for AudioPulse and SystemVitals; any
        /// other effect leaves an empty tooltip and a disabled button. It reads CurrentEffectIndex,
        /// so that value must be updated before this runs.
        /// </summary>
        public void UpdatetoolTip()
        {
            // AutomationPropertyName is only assigned in the two tooltip cases, so for other
            // effects it keeps whatever value it had before.
            this.ComboboxTipButton.MenuEnabled = false;
            string tooltipString = string.Empty;
            TracerLightIngMode curMode = this.CurrentEffectIndex;
            if (curMode != TracerLightIngMode.SystemVitals)
            {
                if (curMode == TracerLightIngMode.AudioPulse)
                {
                    this.ComboboxTipButton.AutomationPropertyName = Resources.Text_Tooltip_AudioPulse;
                    tooltipString = Resources.Text_Tooltip_AudioPulse;
                    this.ComboboxTipButton.MenuEnabled = true;
                }
            }
            else
            {
                this.ComboboxTipButton.AutomationPropertyName = Resources.Text_Tooltip_SystemVitals;
                tooltipString = Resources.Text_Tooltip_SystemVitals;
                this.ComboboxTipButton.MenuEnabled = true;
            }
            // Lifts the popup by 15 units for each started block of 55 characters, plus a fixed
            // 50. For example, 120 characters give 120 / 55 = 2, so the offset is (2 + 1) × -15 -
            // 50 = -95. An empty tooltip gives -65.
            int linecount = tooltipString.Length / 55;
            int offsetV = (linecount + 1) * -15 - 50;
            this.InfoPopup.MenuName = tooltipString;
            this.InfoPopup.VerticalOffset = (double)offsetV;
            this.InfoPopup.HorizontalOffset = -162.0;
        }

        /// <summary>
        /// Shows only the combo for the current wake/sleep mode and sets its selected position. It
        /// also copies that combo's width into _comboboxActualWidth.
        /// </summary>
        public void UpdateWakeSleepCombo(int indexOfCombo)
        {
            if (this.CurrentWakeSleepMode == WakeSleepMode.Wake)
            {
                this.SleepModeEffectComboVisible = false;
                this.WakeModeEffectComboVisible = true;
                this.WakeEffectComboBox.MenuSelectedIndex = indexOfCombo;
                this._comboboxActualWidth = this.WakeEffectComboBox.MenuWidth;
                return;
            }
            this.WakeModeEffectComboVisible = false;
            this.SleepModeEffectComboVisible = true;
            this.SleepEffectComboBox.MenuSelectedIndex = indexOfCombo;
            this._comboboxActualWidth = this.SleepEffectComboBox.MenuWidth;
        }

        /// <summary>
        /// The foreach casts every element to MenuItem. All are first cleared, then the entry at
        /// the scheme's numeric value is checked.
        /// </summary>
        private void UpdateSchemeChecked()
        {
            foreach (MenuItem o in this.SchemeButtonCollection)
            {
                o.MenuChecked = false;
            }
            this.SchemeButtonCollection[(int)this.CurrentEffect.AniModeInfo.Scheme].MenuChecked = true;
        }

        /// <summary>
        /// Galaxy, at position 0, is offered only for the ColorLoop effect; the other three themes
        /// stay visible for every effect.
        /// </summary>
        private void UpdateThemeVisibility()
        {
            this.ThemeButtonCollection[0].MenuVisibility = false;
            if (this.CurrentEffect.LightingMode == TracerLightIngMode.ColorLoop)
            {
                this.ThemeButtonCollection[0].MenuVisibility = true;
            }
        }

        /// <summary>
        /// Unchecks every theme, then checks the one matching the effect's stored theme. Any other
        /// stored value is rewritten to Jungle in the effect itself. That change is not published
        /// here, but the next ShowApplyBtn comparison will see it.
        /// </summary>
        private void UpdateThemeChecked()
        {
            foreach (IMenuItem i in this.ThemeButtonCollection)
            {
                i.MenuChecked = false;
            }
            switch (this.CurrentEffect.AniModeInfo.Theme)
            {
                case KeyboardLightingConsts.KbThemes.Galaxy:
                    this.ThemeButtonCollection[0].MenuChecked = true;
                    return;
                case KeyboardLightingConsts.KbThemes.Volcano:
                    this.ThemeButtonCollection[1].MenuChecked = true;
                    return;
                case KeyboardLightingConsts.KbThemes.Jungle:
                    this.ThemeButtonCollection[2].MenuChecked = true;
                    return;
                case KeyboardLightingConsts.KbThemes.Ocean:
                    this.ThemeButtonCollection[3].MenuChecked = true;
                    return;
                default:
                    this.CurrentEffect.AniModeInfo.Theme = KeyboardLightingConsts.KbThemes.Jungle;
                    this.ThemeButtonCollection[2].MenuChecked = true;
                    return;
            }
        }

        /// <summary>
        /// Checks the toggle at the numeric value of AudioPulseSetting. Nothing is unchecked here.
        /// </summary>
        private void UpdateBassTrebleChecked()
        {
            int index = (int)this.CurrentEffect.AudioPulseSetting;
            this.SelectionButtonCollection[index].curcolor.MenuChecked = true;
        }

        /// <summary>
        /// The command parameter must be a SelectedZoneMenuItem. Any other object gives null from
        /// the as cast and then a NullReferenceException. MenuData must also be an AudioPulse name,
        /// or Enum.Parse throws ArgumentException.
        /// </summary>
        protected void BassTrebleButtonClick(object audioPulse)
        {
            SelectedZoneMenuItem menuItemObj = audioPulse as SelectedZoneMenuItem;
            AudioPulse gotoAudioPulse = (AudioPulse)Enum.Parse(typeof(AudioPulse), menuItemObj.MenuData);
            this.CurrentEffect.AudioPulseSetting = gotoAudioPulse;
            this.SelectionButtonCollection[(int)gotoAudioPulse].curcolor.MenuChecked = true;
            this.SubmitCurrentSetting();
        }

        /// <summary>
        /// Translates the stored vitals mode to its button position through SystemVitalsComboTable
        /// rather than using the enum value directly.
        /// </summary>
        private void UpdateSystemVitalsSchemeChecked()
        {
            int index = this.SystemVitalsComboTable[this.CurrentEffect.SysVitalData.Mode];
            this.SystemVitalsScheme_Collection[index].MenuChecked = true;
        }

        private void UpdateSystemVitalsThemeChecked()
        {
            // Uses the preset's numeric value, taken through a byte cast, as the button position.
            int index = (byte)this.CurrentEffect.SysVitalData.Preset;
            this.SystemVitalsTheme_Collection[index].MenuChecked = true;
        }

        /// <summary>
        /// Enum.Parse throws ArgumentException if MenuData is not a KbThemes name.
        /// </summary>
        protected void ThemesButtonClick(string themeString)
        {
            KeyboardLightingConsts.KbThemes theme = (KeyboardLightingConsts.KbThemes)Enum.Parse(typeof(KeyboardLightingConsts.KbThemes), themeString);
            this.ThemesButtonClick(theme);
        }

        /// <summary>
        /// Stores the theme and publishes. Check marks are not changed here.
        /// </summary>
        protected void ThemesButtonClick(KeyboardLightingConsts.KbThemes obj)
        {
            this.CurrentEffect.AniModeInfo.Theme = obj;
            this.SubmitCurrentSetting();
        }

        /// <summary>
        /// Parses the gradient name, checks the matching button by its numeric value, then stores
        /// and publishes the preset.
        /// </summary>
        protected void SystemVitals_ThemeButtonClick(string gradient)
        {
            SystemVitalsPreset gotoGradient = (SystemVitalsPreset)Enum.Parse(typeof(SystemVitalsPreset), gradient);
            this.SystemVitalsTheme_Collection[(int)gotoGradient].MenuChecked = true;
            this.SystemVitals_ThemeChange(gotoGradient);
        }

        private void SystemVitals_ThemeChange(SystemVitalsPreset preset)
        {
            this.CurrentEffect.SysVitalData.Preset = preset;
            this.SubmitCurrentSetting();
        }

        /// <summary>
        /// Parses the vitals name and checks its button through SystemVitalsComboTable. It then
        /// stores and publishes the mode.
        /// </summary>
        protected void SystemVitals_SchemeButtonClick(string systemVitalsTheme)
        {
            Enums.SystemVitals gotoSystemVitals = (Enums.SystemVitals)Enum.Parse(typeof(Enums.SystemVitals), systemVitalsTheme);
            int index = this.SystemVitalsComboTable[gotoSystemVitals];
            this.SystemVitalsScheme_Collection[index].MenuChecked = true;
            this.SystemVitals_SchemeChange(gotoSystemVitals);
        }

        private void SystemVitals_SchemeChange(Enums.SystemVitals systemVitals)
        {
            this.CurrentEffect.SysVitalData.Mode = systemVitals;
            this.SubmitCurrentSetting();
        }

        /// <summary>
        /// Refreshes Galaxy's visibility for the current effect before the scheme change, so
        /// switching to Themes shows the right set of themes.
        /// </summary>
        protected void SchemeButtonClick(string schemeString)
        {
            KeyboardLightingConsts.KbColorScheme scheme = (KeyboardLightingConsts.KbColorScheme)Enum.Parse(typeof(KeyboardLightingConsts.KbColorScheme), schemeString);
            this.UpdateThemeVisibility();
            this.SchemeButtonClick(scheme);
        }

        /// <summary>
        /// Theme buttons are shown only when the chosen scheme is Themes.
        /// </summary>
        protected void SchemeButtonClick(KeyboardLightingConsts.KbColorScheme obj)
        {
            this.ThemeButtonsVisible = obj == KeyboardLightingConsts.KbColorScheme.Themes;
            this.CurrentEffect.AniModeInfo.Scheme = obj;
            this.SubmitCurrentSetting();
        }

        /// <summary>
        /// Reads the selected entry of whichever combo raised the command and parses its MenuData
        /// into the effect mode. A MenuSelectedIndex of -1 throws ArgumentOutOfRangeException.
        /// </summary>
        protected virtual void EffectChange(ComboBoxMenuItem obj)
        {
            MenuItem m = obj.MenuItemsSource[obj.MenuSelectedIndex] as MenuItem;
            this.CurrentEffectIndex = (TracerLightIngMode)Enum.Parse(typeof(TracerLightIngMode), m.MenuData);
            // Both cache fields are written so the chosen effect stays selected in the cache and
            // is picked up again by ReInitialEffectTable.
            this.CurrentCacheCollection.AnimationLightingIndex = this.CurrentEffectIndex;
            this.CurrentCacheCollection.CurrentLightingMode = this.CurrentEffectIndex;
            this.SetCurrentEffect(this.CurrentEffectIndex);
        }

        protected void OnAniAddDeleteBtnChecked(string obj)
        {
            // Slot MenuData is 1-based; for example "2" becomes index 1.
            int index = int.Parse(obj.ToString());
            index--;
            this.ColorPickerEditColorChange(ChassisLightingConsts.PhaseButtonAction.Select, index);
        }

        protected void OnAniDeleteClick(string obj)
        {
            int index = int.Parse(obj.ToString());
            index--;
            this.ColorPickerEditColorChange(ChassisLightingConsts.PhaseButtonAction.Delete, index);
        }

        /// <summary>
        /// The parameter is ignored; Add always appends at the end, so no index is needed.
        /// </summary>
        protected void OnAniAddColorClick(string obj)
        {
            this.ColorPickerEditColorChange(ChassisLightingConsts.PhaseButtonAction.Add, -1);
        }

        /// <summary>
        /// Add appends red "#FF0000" and selects the new last slot. Delete removes the colour at
        /// index and selects the new last slot; for example, with three colours, deleting index 1
        /// leaves two and selects index 1. Add and Delete publish the change. Select only moves the
        /// selection and delete button and does not publish.
        /// </summary>
        protected void ColorPickerEditColorChange(ChassisLightingConsts.PhaseButtonAction act, int index = -1)
        {
            switch (act)
            {
                case ChassisLightingConsts.PhaseButtonAction.Add:
                    this.CurrentEffect.Brushs.Add((SolidColorBrush)(KBAdvColorConverter.conv.ConvertFromString("#FF0000")));
                    this.UpdateSelectedEditColor(this.CurrentEffect.Brushs.Count - 1);
                    this.SubmitCurrentSetting();
                    return;
                case ChassisLightingConsts.PhaseButtonAction.Delete:
                    // Deleting the last remaining colour is prevented only by the view, because
                    // UpdateDeleteBtnVisibility shows the delete button just when more than one
                    // colour exists.
                    this.CurrentEffect.Brushs.RemoveAt(index);
                    this.UpdateSelectedEditColor(this.CurrentEffect.Brushs.Count - 1);
                    this.SubmitCurrentSetting();
                    return;
                case ChassisLightingConsts.PhaseButtonAction.Select:
                    this.UpdateDeleteBtnVisibility((KBLightingAniMenuItem)this.AddDelColorButtonCollection[index], index);
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Replaces all of the effect's colours with the single clicked colour and publishes the
        /// result.
        /// </summary>
        protected void ColorPickerItemButtonClick(string obj)
        {
            SolidColorBrush value = (SolidColorBrush)(KBAdvColorConverter.conv.ConvertFromString(obj));
            this.CurrentEffect.Brushs.Clear();
            this.CurrentEffect.Brushs.Add(value);
            this.SubmitCurrentSetting();
        }

        /// <summary>
        /// After the base class recomputes HueThumbColor, writes it into the selected slot's swatch
        /// and into the effect's colour at the same index. selectedZoneItemIndex starts at -1, so
        /// the indexer throws ArgumentOutOfRangeException until a slot has been selected.
        /// </summary>
        protected override void OnBrightValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            base.OnBrightValueChanged(obj);
            this.selectedZoneItem.MenuBackgroundBrush = this.HueThumbColor;
            this.CurrentEffect.Brushs[this.selectedZoneItemIndex] = this.HueThumbColor;
            this.SubmitCurrentSetting();
        }

        /// <summary>
        /// Uses the same write-back as the brightness handler and has the same need for a selected
        /// slot.
        /// </summary>
        protected override void OnHueValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            base.OnHueValueChanged(obj);
            this.selectedZoneItem.MenuBackgroundBrush = this.HueThumbColor;
            this.CurrentEffect.Brushs[this.selectedZoneItemIndex] = this.HueThumbColor;
            this.SubmitCurrentSetting();
        }

        /// <summary>
        /// Publishes the live CurrentEffect instance, not a copy, to
        /// ChassisLightingEvents&lt;ZoneData&gt; subscribers, then recomputes the Apply/Discard
        /// state.
        /// </summary>
        protected void SubmitCurrentSetting()
        {
            OmenPubSubEventBase<ChassisLightingEvents<ZoneData>, ZoneData>.Instance.Publish(this.CurrentEffect);
            this.ShowApplyBtn();
        }

        /// <summary>
        /// Converts the swatch's colour string and shows it on the selected slot and in the picker.
        /// It then stores the same brush in the effect's colour list at the selected index.
        /// </summary>
        protected void ColorButtonClick(string obj)
        {
            SolidColorBrush newColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(obj);
            this.selectedZoneItem.MenuBackgroundBrush = newColor;
            base.UpdateColorPickerValue(newColor.ToString());
            this.CurrentEffect.Brushs[this.selectedZoneItemIndex] = this.selectedZoneItem.MenuBackgroundBrush;
            this.SubmitCurrentSetting();
        }

        /// <summary>
        /// Lays out the four slots from the effect's colours. Slots holding a colour are visible
        /// and enabled and show that colour. The first free slot is hidden but enabled, and later
        /// slots are hidden and disabled. For example, two colours give slots 0 and 1 shown, slot 2
        /// hidden but enabled, and slot 3 disabled. With four colours no slot equals the count.
        /// Only the slot at selectedIdx is checked and made current; the others are not unchecked
        /// here.
        /// </summary>
        protected void UpdateSelectedEditColor(int selectedIdx)
        {
            for (int i = 0; i < this.AddDelColorButtonCollection.Count; i++)
            {
                KBLightingAniMenuItem editItem = (KBLightingAniMenuItem)this.AddDelColorButtonCollection[i];
                editItem.MenuEnabled = true;
                editItem.MenuVisibility = true;
                if (i < this.CurrentEffect.Brushs.Count)
                {
                    editItem.MenuBackgroundBrush = this.CurrentEffect.Brushs[i];
                }
                else if (i == this.CurrentEffect.Brushs.Count)
                {
                    editItem.MenuVisibility = false;
                }
                else
                {
                    editItem.MenuVisibility = false;
                    editItem.MenuEnabled = false;
                }
                if (i == selectedIdx)
                {
                    editItem.MenuChecked = true;
                    this.UpdateDeleteBtnVisibility(editItem, i);
                }
            }
        }

        /// <summary>
        /// Records the slot and index that the hue, brightness and swatch handlers write into. It
        /// shows the delete button only on that slot, and only while the effect has more than one
        /// colour, then refreshes the picker.
        /// </summary>
        protected void UpdateDeleteBtnVisibility(KBLightingAniMenuItem selectedItem, int index)
        {
            this.selectedZoneItem = selectedItem;
            this.selectedZoneItemIndex = index;
            foreach (KBLightingAniMenuItem vm in this.AddDelColorButtonCollection)
            {
                vm.MenuDeleteBtnVisibility = false;
                if (vm == selectedItem && this.CurrentEffect.Brushs.Count > 1)
                {
                    vm.MenuDeleteBtnVisibility = true;
                }
            }
            base.UpdateColorPickerValue();
        }

        /// <summary>
        /// Apply saves the cached zone data for the current mode and zone through the model and
        /// raises the app-rating condition event. Discard swaps the origin collection into the
        /// cache and reloads the editor from it. Either way the button state is recomputed
        /// afterwards. A string that is not a CommonButtonActions name throws, and other actions do
        /// nothing.
        /// </summary>
        private void ApplyDiscardClick(string obj)
        {
            KeyboardLightingConsts.CommonButtonActions act = (KeyboardLightingConsts.CommonButtonActions)Enum.Parse(typeof(KeyboardLightingConsts.CommonButtonActions), obj.ToString());
            switch (act)
            {
                case KeyboardLightingConsts.CommonButtonActions.Apply:
                    this.CurrentModel.SetZoneData(this.CurrentWakeSleepMode, this.CurrentZone);
                    OmenPubSubEventBase<AppRatingConditionMetEvent, AppRatingConditionType>.Instance.Publish(AppRatingConditionType.Hardware);
                    break;
                case KeyboardLightingConsts.CommonButtonActions.Discard:
                    {
                        ZoneDataCollection compareObj = this.CurrentModel.GetOriginZoneDataCollection(this.CurrentWakeSleepMode, this.CurrentZone);
                        // Replacing the cache entry makes CurrentCacheCollection resolve to the
                        // origin data, so ReInitialEffectTable rebuilds EffectTable and
                        // CurrentEffect from it.
                        this.CurrentModel.GetCacheData()[this.CurrentWakeSleepMode].ZoneDataCollection[this.CurrentZone] = compareObj;
                        this.ReInitialEffectTable();
                        break;
                    }
            }
            this.ShowApplyBtn();
        }

        /// <summary>
        /// Finds the index of the given toggle by reference. If the item is not in
        /// SelectionButtonCollection, selectedZoneItemIndex keeps its previous value.
        /// </summary>
        private void BassTrebleButtonClick(SelectedZoneMenuItem obj)
        {
            this.selectedZoneItem = obj;
            for (int i = 0; i < this.SelectionButtonCollection.Count; i++)
            {
                if (this.SelectionButtonCollection[i].curcolor == this.selectedZoneItem)
                {
                    this.selectedZoneItemIndex = i;
                    break;
                }
            }
            base.UpdateColorPickerValue();
        }

        /// <summary>
        /// The base class handles the mode switch first. Effect data is reloaded only when the
        /// selected mode equals CurrentMode, so selecting other menu modes leaves the animation
        /// state untouched.
        /// </summary>
        protected override void OnModeSelected(MenuMode mode)
        {
            base.OnModeSelected(mode);
            if (this.CurrentMode != mode)
            {
                return;
            }
            this.ReInitialEffectTable();
        }

        /// <summary>
        /// Discard and Apply are both enabled only when the effect differs from its origin. Apply
        /// is also enabled when IsSelectDifferentMode is true; for example, clean data with a
        /// different mode selected enables Apply but not Discard.
        /// </summary>
        private void ShowApplyBtn()
        {
            bool isEffectDirty = this.IsDataDirty();
            bool isSelectDifferentMode = this.IsSelectDifferentMode();
            this.CommonButtonCollection[1].MenuEnabled = isEffectDirty;
            this.CommonButtonCollection[0].MenuEnabled = isEffectDirty;
            if ((isEffectDirty || isSelectDifferentMode))
            {
                this.CommonButtonCollection[1].MenuEnabled = true;
            }
        }

        /// <summary>
        /// Compares the current effect with the origin data for the same effect mode, using only
        /// the fields that effect type uses. SolidColorBrush.ToString gives the colour text, so
        /// colours are compared by value rather than by reference.
        /// </summary>
        private bool IsDataDirty()
        {
            bool result = false;
            ZoneData compareObj = this.CurrentModel.GetOriginZoneDataCollection(this.CurrentWakeSleepMode, this.CurrentZone).DataCollection[this.CurrentEffectIndex];
            switch (this.CurrentEffectIndex)
            {
                case TracerLightIngMode.SystemVitals:
                    if (compareObj.SysVitalData.Mode != this.CurrentEffect.SysVitalData.Mode)
                    {
                        result = true;
                    }
                    if (compareObj.SysVitalData.Preset != this.CurrentEffect.SysVitalData.Preset)
                    {
                        result = true;
                    }
                    break;
                case TracerLightIngMode.AudioPulse:
                    {
                        if (compareObj.AudioPulseSetting != this.CurrentEffect.AudioPulseSetting)
                        {
                            result = true;
                        }
                        // AudioPulse compares only the first colour, and it needs both colour
                        // lists to be non-empty, or the indexer throws.
                        if (!compareObj.Brushs[0].ToString().Equals(this.CurrentEffect.Brushs[0].ToString()))
                        {
                            result = true;
                        }
                        break;
                    }
                default:
                    {
                        AnimationModeZoneInfo oriMode = compareObj.AniModeInfo;
                        AnimationModeZoneInfo effectMode = this.CurrentEffect.AniModeInfo;
                        // For colour effects, a theme, scheme or speed change is dirty first. Then
                        // a different number of colours is dirty. Only when both match are the
                        // colours compared pairwise, stopping at the first difference.
                        if (oriMode.Theme != effectMode.Theme || oriMode.Scheme != effectMode.Scheme || oriMode.LedSpeed != effectMode.LedSpeed)
                        {
                            result = true;
                        }
                        else if (compareObj.Brushs.Count != this.CurrentEffect.Brushs.Count)
                        {
                            result = true;
                        }
                        else
                        {
                            for (int i = 0; i < compareObj.Brushs.Count; i++)
                            {
                                if (!compareObj.Brushs[i].ToString().Equals(this.CurrentEffect.Brushs[i].ToString()))
                                {
                                    result = true;
                                    break;
                                }
                            }
                        }
                        break;
                    }
            }
            return result;
        }

        private ComboBoxMenuItem _wakeEffectComboBox;

        private ComboBoxMenuItem _sleepEffectComboBox;

        /// <summary>
        /// Index into CurrentEffect.Brushs of the colour being edited. It is -1 until
        /// UpdateDeleteBtnVisibility selects a slot.
        /// </summary>
        private int selectedZoneItemIndex = -1;

        private string _effectDescription;

        private ImageSource _previewImgSource;

        private string _effectMenuLabel;

        private string _previewMenuLabel;

        private ObservableCollection<IMenuItem> _schemeButtonCollection;

        private ObservableCollection<IMenuItem> _systemVitalsScheme_Collection;

        private ObservableCollection<IMenuItem> _themeButtonCollection;

        private ObservableCollection<IMenuItem> _systemVitalsTheme_Collection;

        /// <summary>
        /// Maps each effect mode to its editable ZoneData. ReInitialEffectTable replaces the whole
        /// table from the cache.
        /// </summary>
        private Dictionary<TracerLightIngMode, ZoneData> EffectTable = new Dictionary<TracerLightIngMode, ZoneData>();

        /// <summary>
        /// Key used for EffectTable, the origin data's DataCollection and AnimationComboTable. It
        /// defaults to Breathing until the cache or the combo sets it.
        /// </summary>
        private TracerLightIngMode CurrentEffectIndex { get; set; } = TracerLightIngMode.Breathing;

        private bool _schemePickerVisible;

        private bool _themeButtonsVisible;

        private bool _schemeButtonsVisible;

        private bool _systemVitalsThemeButtonsVisible;

        private bool _systemVitalsSchemeButtonsVisible;

        private bool _wakeEffectComboVisible;

        private bool _sleepEffectComboVisible;

        private bool _sizeSettingVisible;

        private bool _otherSettingVisible;

        private KeyboardLightingConsts.LedRunSpeed _speed;

        private string _speedMenuLabel;

        private string _fastMenuLabel;

        private string _mediumMenuLabel;

        private string _slowMenuLabel;

        private string _sizeMenuLabel;

        private string _smallMenuLabel;

        private string _bigMenuLabel;

        private bool _directionSettingVisible;

        private ObservableCollection<IMenuItem> _addDelColorButtonCollection;

        private DelegateCommand<string> _applyDiscardCommand;

        private DelegateCommand<string> _tooltipCommand;

        private DelegateCommand<string> _tooltipCloseCommand;

        private bool _addDelColorButtonsVisible;

        /// <summary>
        /// Combo position for each effect. It must match the item order built by
        /// GetWakeEffectComboBox, and for the first three effects also GetSleepEffectComboBox.
        /// </summary>
        private readonly Dictionary<TracerLightIngMode, int> AnimationComboTable = new Dictionary<TracerLightIngMode, int>()
        {
            {
                TracerLightIngMode.Breathing,
                0
            },
            {
                TracerLightIngMode.ColorLoop,
                1
            },
            {
                TracerLightIngMode.Blinking,
                2
            },
            {
                TracerLightIngMode.AudioPulse,
                3
            },
            {
                TracerLightIngMode.SystemVitals,
                4
            }
        };

        /// <summary>
        /// Button position for each system-vitals mode. It must match the item order in
        /// GetSystemVitalsSchemeButtonCollection.
        /// </summary>
        private readonly Dictionary<Enums.SystemVitals, int> SystemVitalsComboTable = new Dictionary<Enums.SystemVitals, int>()
        {
            {
                Enums.SystemVitals.CpuUtilization,
                0
            },
            {
                Enums.SystemVitals.CpuTemperature,
                1
            },
            {
                Enums.SystemVitals.GpuUtilization,
                2
            },
            {
                Enums.SystemVitals.GpuTemperature,
                3
            }
        };

        /// <summary>
        /// Starts at 208, but the constructor overwrites it when it builds the combos, and
        /// UpdateWakeSleepCombo overwrites it again from the visible combo.
        /// </summary>
        private double _comboboxActualWidth = 208.0;

        private MenuItem _comboboxTipButton;

        private PopupMenuItem _infoPopup;

        private DelegateCommand<ComboBoxMenuItem> _comboBoxSelectedChangeCommand;

        private DelegateCommand<string> _schemeButtonClickCommand;

        private DelegateCommand<string> _themesMenuClickCommand;

        private DelegateCommand<string> _schemeVitals_SchemeCommand;

        private DelegateCommand<string> _systemVitals_ThemeCommand;

        private DelegateCommand<string> _aniAddDeleteColorCheckedCommand;

        private DelegateCommand<string> _aniAddColorClickCommand;

        private DelegateCommand<string> _aniDeleteColorClickCommand;

        private DelegateCommand<string> _colorPickerClickCommand;

        private DelegateCommand<string> _ColorButtonClickCommand;

        private DelegateCommand<object> _audioPulseButtonClickCommand;

        private ObservableCollection<KBLightingInfoValue> _bassTrebleButtonCollection;

        /// <summary>
        /// Each bindable property below stores its value with SetProperty under its own property
        /// name. Only Speed adds further behaviour.
        /// </summary>
        public string EffectMenuLabel {
            get {
                return this._effectMenuLabel;
            }
            set {
                SetProperty(ref this._effectMenuLabel, value, "EffectMenuLabel");
            }
        }

        public ComboBoxMenuItem WakeEffectComboBox {
            get {
                return this._wakeEffectComboBox;
            }
            set {
                SetProperty(ref this._wakeEffectComboBox, value, "WakeEffectComboBox");
            }
        }

        public ComboBoxMenuItem SleepEffectComboBox {
            get {
                return this._sleepEffectComboBox;
            }
            set {
                SetProperty(ref this._sleepEffectComboBox, value, "SleepEffectComboBox");
            }
        }

        public string EffectDescription {
            get {
                return this._effectDescription;
            }
            set {
                SetProperty(ref this._effectDescription, value, "EffectDescription");
            }
        }

        public string PreviewMenuLabel {
            get {
                return this._previewMenuLabel;
            }
            set {
                SetProperty(ref this._previewMenuLabel, value, "PreviewMenuLabel");
            }
        }

        public ImageSource PreviewImgSource {
            get {
                return this._previewImgSource;
            }
            set {
                SetProperty(ref this._previewImgSource, value, "PreviewImgSource");
            }
        }

        public bool SchemePickerVisible {
            get {
                return this._schemePickerVisible;
            }
            set {
                SetProperty(ref this._schemePickerVisible, value, "SchemePickerVisible");
            }
        }

        public ObservableCollection<IMenuItem> SchemeButtonCollection {
            get {
                return this._schemeButtonCollection;
            }
            set {
                SetProperty(ref this._schemeButtonCollection, value, "SchemeButtonCollection");
            }
        }

        public ObservableCollection<IMenuItem> SystemVitalsScheme_Collection {
            get {
                return this._systemVitalsScheme_Collection;
            }
            set {
                SetProperty(ref this._systemVitalsScheme_Collection, value, "SystemVitalsScheme_Collection");
            }
        }

        public ObservableCollection<IMenuItem> ThemeButtonCollection {
            get {
                return this._themeButtonCollection;
            }
            set {
                SetProperty(ref this._themeButtonCollection, value, "ThemeButtonCollection");
            }
        }

        public ObservableCollection<IMenuItem> SystemVitalsTheme_Collection {
            get {
                return this._systemVitalsTheme_Collection;
            }
            set {
                SetProperty(ref this._systemVitalsTheme_Collection, value, "SystemVitalsTheme_Collection");
            }
        }

        public bool SchemeButtonsVisible {
            get {
                return this._schemeButtonsVisible;
            }
            set {
                SetProperty(ref this._schemeButtonsVisible, value, "SchemeButtonsVisible");
            }
        }

        public bool SystemVitalsSchemeButtonsVisible {
            get {
                return this._systemVitalsSchemeButtonsVisible;
            }
            set {
                SetProperty(ref this._systemVitalsSchemeButtonsVisible, value, "SystemVitalsSchemeButtonsVisible");
            }
        }

        public bool SleepModeEffectComboVisible {
            get {
                return this._sleepEffectComboVisible;
            }
            set {
                SetProperty(ref this._sleepEffectComboVisible, value, "SleepModeEffectComboVisible");
            }
        }

        public bool WakeModeEffectComboVisible {
            get {
                return this._wakeEffectComboVisible;
            }
            set {
                SetProperty(ref this._wakeEffectComboVisible, value, "WakeModeEffectComboVisible");
            }
        }

        public bool ThemeButtonsVisible {
            get {
                return this._themeButtonsVisible;
            }
            set {
                SetProperty(ref this._themeButtonsVisible, value, "ThemeButtonsVisible");
            }
        }

        public bool SystemVitalsThemeButtonsVisible {
            get {
                return this._systemVitalsThemeButtonsVisible;
            }
            set {
                SetProperty(ref this._systemVitalsThemeButtonsVisible, value, "SystemVitalsThemeButtonsVisible");
            }
        }

        public bool SizeSettingVisible {
            get {
                return this._sizeSettingVisible;
            }
            set {
                SetProperty(ref this._sizeSettingVisible, value, "SizeSettingVisible");
            }
        }

        public bool OtherSettingVisible {
            get {
                return this._otherSettingVisible;
            }
            set {
                SetProperty(ref this._otherSettingVisible, value, "OtherSettingVisible");
            }
        }

        public bool DirectionSettingVisible {
            get {
                return this._directionSettingVisible;
            }
            set {
                SetProperty(ref this._directionSettingVisible, value, "DirectionSettingVisible");
            }
        }

        public bool AddDelColorButtonsVisible {
            get {
                return this._addDelColorButtonsVisible;
            }
            set {
                SetProperty(ref this._addDelColorButtonsVisible, value, "AddDelColorButtonsVisible");
            }
        }

        public KeyboardLightingConsts.LedRunSpeed Speed {
            get {
                return this._speed;
            }
            // The statements after SetProperty run on every set, even when the value is unchanged.
            // Each assignment writes LedSpeed into the effect and publishes once data is loaded;
            // before that the null check skips the write.
            set {
                SetProperty(ref this._speed, value, "Speed");
                if (this.CurrentEffect != null)
                {
                    this.CurrentEffect.AniModeInfo.LedSpeed = value;
                    this.SubmitCurrentSetting();
                }
            }
        }

        public string SpeedMenuLabel {
            get {
                return this._speedMenuLabel;
            }
            set {
                SetProperty(ref this._speedMenuLabel, value, "SpeedMenuLabel");
            }
        }

        public string SlowMenuLabel {
            get {
                return this._slowMenuLabel;
            }
            set {
                SetProperty(ref this._slowMenuLabel, value, "SlowMenuLabel");
            }
        }

        public string MediumMenuLabel {
            get {
                return this._mediumMenuLabel;
            }
            set {
                SetProperty(ref this._mediumMenuLabel, value, "MediumMenuLabel");
            }
        }

        public string FastMenuLabel {
            get {
                return this._fastMenuLabel;
            }
            set {
                SetProperty(ref this._fastMenuLabel, value, "FastMenuLabel");
            }
        }

        public string SizeMenuLabel {
            get {
                return this._sizeMenuLabel;
            }
            set {
                SetProperty(ref this._sizeMenuLabel, value, "SizeMenuLabel");
            }
        }

        public string SmallMenuLabel {
            get {
                return this._smallMenuLabel;
            }
            set {
                SetProperty(ref this._smallMenuLabel, value, "SmallMenuLabel");
            }
        }

        public string BigMenuLabel {
            get {
                return this._bigMenuLabel;
            }
            set {
                SetProperty(ref this._bigMenuLabel, value, "BigMenuLabel");
            }
        }

        public ObservableCollection<IMenuItem> AddDelColorButtonCollection {
            get {
                return this._addDelColorButtonCollection;
            }
            set {
                SetProperty(ref this._addDelColorButtonCollection, value, "AddDelColorButtonCollection");
            }
        }

        public MenuItem ComboboxTipButton {
            get {
                return this._comboboxTipButton;
            }
            set {
                SetProperty(ref this._comboboxTipButton, value, "ComboboxTipButton");
            }
        }

        /// <summary>
        /// Starts enabled with an empty MenuData; UpdatetoolTip decides afterwards whether it stays
        /// enabled for the current effect.
        /// </summary>
        public MenuItem GetDefaultTooltipButton()
        {
            return new MenuItem
            {
                MenuCommand = this.TooltipCommand,
                MenuData = string.Empty,
                MenuEnabled = true
            };
        }

        public PopupMenuItem InfoPopup {
            get {
                return this._infoPopup;
            }
            set {
                SetProperty(ref this._infoPopup, value, "InfoPopup");
            }
        }

        /// <summary>
        /// Starts hidden, with text that UpdatetoolTip replaces together with the popup offsets.
        /// Its command hides it again.
        /// </summary>
        public PopupMenuItem GetDefaultInfoPopup()
        {
            return new PopupMenuItem
            {
                MenuName = "Tooltip",
                MenuVisibility = false,
                MenuCommand = this.TooltipCloseCommand,
                MenuData = string.Empty
            };
        }

        /// <summary>
        /// Hides the info popup; the argument is ignored.
        /// </summary>
        private void TipCloseButtonClick(object obj)
        {
            this.InfoPopup.MenuVisibility = false;
        }

        /// <summary>
        /// Shows the info popup with the text and offsets last set by UpdatetoolTip; the argument
        /// is ignored.
        /// </summary>
        private void ToolTipButtonClick(object obj)
        {
            this.InfoPopup.MenuVisibility = true;
        }
    }
}
