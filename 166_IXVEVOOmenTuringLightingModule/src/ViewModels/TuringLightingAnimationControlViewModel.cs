using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.TuringLightingModule.Enum;
using IXVEVO.Omen.TuringLightingModule.Event;
using IXVEVO.Omen.TuringLightingModule.Models;
using IXVEVO.Omen.TuringLightingModule.Properties;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.Model.Device.Enums;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace IXVEVO.Omen.TuringLightingModule.ViewModels
{
    #region JsonParameter
    /// <summary>
    /// Holds one editable copy of the animation settings in _animationData and uses _currentEffect
    /// both as the selected effect and as the index into _animationData.Animations. Every handler
    /// below reads and writes that pair, so _currentEffect must always name an entry that exists in
    /// Animations before any Breathing, ColorCycle, Blinking or Wave path runs. The color-picker
    /// state (ColorButtonCollection, HueThumbColor, UpdateColorPickerValue, selectedZoneItem and
    /// the label and border properties) comes from KBLightingBaseViewModel.
    /// </summary>
    public class TuringLightingAnimationControlViewModel : KBLightingBaseViewModel, INavigationAware
    {
        #region Parameters for Data Binding
        /// <summary>
        /// Set by UpdateColorPickerVisibility. It is true only for the four stage-based effects
        /// (Breathing, ColorCycle, Blinking, Wave), which are the only ones that offer the
        /// Themes/Custom choice.
        /// </summary>
        public bool SchemeButtonsVisible
        {
            get { return _schemeButtonsVisible; }
            set { SetProperty(ref _schemeButtonsVisible, value); }
        }

        public ObservableCollection<IMenuItem> SchemeButtonCollection
        {
            get { return _schemeButtonCollection; }
            set { SetProperty(ref _schemeButtonCollection, value); }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Builds the Themes/Custom pair with Themes checked. MenuData is the KbColorScheme name,
        /// and OnShcemeBtnClicked and UpdateButtonCheckStatus compare against that exact string, so
        /// the two must stay in step. Both buttons share one group name, so the view can treat them
        /// as a single choice.
        /// </summary>
        private ObservableCollection<IMenuItem> GetSchemeButtons()
        {
            string menuGroupName = "TuringSchemeGroup";
            return new ObservableCollection<IMenuItem>
            {
                new KBLightingMenuItem()
                {
                    MenuName = Properties.Resources.Text_ThemesCapital,
                    MenuCommand = SchemeBtnClickedCmd,
                    MenuData = KeyboardLightingConsts.KbColorScheme.Themes.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuChecked = true,
                    MenuGroupName = menuGroupName
                },
                new KBLightingMenuItem()
                {
                    MenuName = Properties.Resources.Text_CustomCapital,
                    MenuCommand = SchemeBtnClickedCmd,
                    MenuData = KeyboardLightingConsts.KbColorScheme.Custom.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = menuGroupName
                }
            };
        }

        /// <summary>
        /// Created once on first read and then reused, so both scheme buttons and any later binding
        /// share the same command instance.
        /// </summary>
        public DelegateCommand<string> SchemeBtnClickedCmd =>
            _schemeBtnClickedCmd ?? (_schemeBtnClickedCmd = new DelegateCommand<string>(OnShcemeBtnClicked));

        /// <summary>
        /// Switches the current stage-based effect between a preset theme and the user's custom
        /// color stages. Choosing Themes always resets the theme to Volcano rather than restoring
        /// the previous preset. Choosing Custom reselects the first stage and loads its color into
        /// the picker. Both paths then restart the preview and refresh Apply, Discard and Reset,
        /// because the theme value in _animationData has changed.
        /// </summary>
        private void OnShcemeBtnClicked(string obj)
        {
            if (obj == KeyboardLightingConsts.KbColorScheme.Themes.ToString())
            {
                BasicAdvColorPickerVisible = false;
                ThemeButtonsVisible = true;
                // Searches the theme list on show for the Volcano item. If that list has no
                // Volcano button, the loop ends without changing the Theme, and the effect keeps
                // its earlier theme while the Themes panel is shown.
                foreach (IMenuItem item in ThemeButtonCollection)
                {
                    if (item.MenuData == AnimationTheme.Volcano.ToString())
                    {
                        _animationData.Animations[(int)_currentEffect].Theme = AnimationTheme.Volcano;
                        item.MenuChecked = true;
                        break;
                    }
                }
            }
            else if (obj == KeyboardLightingConsts.KbColorScheme.Custom.ToString())
            {
                BasicAdvColorPickerVisible = true;
                ThemeButtonsVisible = false;
                // Custom mode always starts editing at stage 0. Stage 0 exists because the delete
                // button is hidden while only one custom color remains.
                _selectedStageIndex = 0;
                UpdateStageEditedColor(0);
                // The picker shows the stored color of stage 0 as its string form, so that the
                // first nudge of the picker starts from the saved value.
                UpdateColorPickerValue(_animationData.Animations[(int)_currentEffect].CustomColor[0].ToString());
                _animationData.Animations[(int)_currentEffect].Theme = AnimationTheme.Custom;
            }
            // Restarts the preview before the button check so that LedPreview already holds the
            // new theme when the comparisons run.
            StartAnimationPreview(_animationData);
            UpdateCommonButtonsEnableStatus();
        }
        #endregion

        public bool ThemeButtonsVisible
        {
            get { return _themeButtonsVisible; }
            set { SetProperty(ref _themeButtonsVisible, value); }
        }

        /// <summary>
        /// Swapped between _breathingThemesCollection and _colorCycleThemesCollection in the
        /// constructor and in ComboBoxChange. Breathing gets the three-theme list, and every other
        /// effect gets the five-theme list that begins with Galaxy.
        /// </summary>
        public ObservableCollection<IMenuItem> ThemeButtonCollection
        {
            get { return _themeButtonCollection; }
            set { SetProperty(ref _themeButtonCollection, value); }
        }
        #region Commands
        /// <summary>
        /// Three theme buttons (Volcano, Jungle, Ocean) with Volcano checked. MenuData is the
        /// AnimationTheme name, which OnThemeBtnClicked parses back into the enum. The group name
        /// is the same as the color-cycle list's, because only one of the two lists is bound at a
        /// time.
        /// </summary>
        private ObservableCollection<IMenuItem> GetBreathingThemeButtons()
        {
            string menuGroupName = "TuringThemeGroup";
            return new ObservableCollection<IMenuItem>
            {
                new KBLightingMenuItem()
                {
                    MenuName = Properties.Resources.Text_Volcano_s,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-volcano-gradient.png",
                    MenuCommand = ThemeBtnClickedCmd,
                    MenuData = AnimationTheme.Volcano.ToString(),
                    MenuStyle = Application.Current.Resources["ShorterThemeMenuButtonStyle"] as Style,
                    MenuVisibility = true,
                    MenuChecked = true,
                    MenuGroupName = menuGroupName
                },
                new KBLightingMenuItem()
                {
                    MenuName = Properties.Resources.Text_Jungle_s ,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-jungle-gradient.png",
                    MenuCommand = ThemeBtnClickedCmd,
                    MenuData = AnimationTheme.Jungle.ToString(),
                    MenuStyle = Application.Current.Resources["ShorterThemeMenuButtonStyle"] as Style,
                    MenuVisibility = true,
                    MenuChecked = false,
                    MenuGroupName = menuGroupName
                },
                new KBLightingMenuItem()
                {
                    MenuName = Properties.Resources.Text_Ocean_s ,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-ocean-gradient.png",
                    MenuCommand = ThemeBtnClickedCmd,
                    MenuData = AnimationTheme.Ocean.ToString(),
                    MenuStyle = Application.Current.Resources["ShorterThemeMenuButtonStyle"] as Style,
                    MenuVisibility = true,
                    MenuChecked = false,
                    MenuGroupName = menuGroupName
                },
            };
        }

        /// <summary>
        /// Five theme buttons (Galaxy, Volcano, Jungle, Ocean, Unicorn) with Galaxy checked. It is
        /// used for ColorCycle, Blinking and Wave. Galaxy matters for Wave: StartWaveAnimation
        /// keeps its built-in four-color palette for Galaxy instead of recoloring it from the
        /// theme.
        /// </summary>
        private ObservableCollection<IMenuItem> GetColorCycleThemeButtons()
        {
            string menuGroupName = "TuringThemeGroup";
            return new ObservableCollection<IMenuItem>
            {
                new KBLightingMenuItem()
                {
                    MenuName = Properties.Resources.Text_Galaxy_s,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-galaxy-gradient.png",
                    MenuCommand = ThemeBtnClickedCmd,
                    MenuData = AnimationTheme.Galaxy.ToString(),
                    MenuStyle = Application.Current.Resources["ShorterThemeMenuButtonStyle"] as Style,
                    MenuVisibility = true,
                    MenuChecked = true,
                    MenuGroupName = menuGroupName
                },
                new KBLightingMenuItem()
                {
                    MenuName = Properties.Resources.Text_Volcano_s,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-volcano-gradient.png",
                    MenuCommand = ThemeBtnClickedCmd,
                    MenuData = AnimationTheme.Volcano.ToString(),
                    MenuStyle = Application.Current.Resources["ShorterThemeMenuButtonStyle"] as Style,
                    MenuVisibility = true,
                    MenuChecked = false,
                    MenuGroupName = menuGroupName
                },
                new KBLightingMenuItem()
                {
                    MenuName = Properties.Resources.Text_Jungle_s ,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-jungle-gradient.png",
                    MenuCommand = ThemeBtnClickedCmd,
                    MenuData = AnimationTheme.Jungle.ToString(),
                    MenuStyle = Application.Current.Resources["ShorterThemeMenuButtonStyle"] as Style,
                    MenuVisibility = true,
                    MenuChecked = false,
                    MenuGroupName = menuGroupName
                },
                new KBLightingMenuItem()
                {
                    MenuName = Properties.Resources.Text_Ocean_s ,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-ocean-gradient.png",
                    MenuCommand = ThemeBtnClickedCmd,
                    MenuData = AnimationTheme.Ocean.ToString(),
                    MenuStyle = Application.Current.Resources["ShorterThemeMenuButtonStyle"] as Style,
                    MenuVisibility = true,
                    MenuChecked = false,
                    MenuGroupName = menuGroupName
                },
                new KBLightingMenuItem()
                {
                    MenuName = Properties.Resources.Text_Unicorn_s ,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/unicorn_gradient@3x.png",
                    MenuCommand = ThemeBtnClickedCmd,
                    MenuData = AnimationTheme.Unicorn.ToString(),
                    MenuStyle = Application.Current.Resources["ShorterThemeMenuButtonStyle"] as Style,
                    MenuVisibility = true,
                    MenuChecked = false,
                    MenuGroupName = menuGroupName
                },
            };
        }

        public DelegateCommand<string> ThemeBtnClickedCmd =>
            _themeBtnClickedCmd ?? (_themeBtnClickedCmd = new DelegateCommand<string>(OnThemeBtnClicked));

        /// <summary>
        /// Turns the button's MenuData back into an AnimationTheme and stores it on the current
        /// effect. Enum.Parse throws on a name that is not in the enum, so MenuData must always be
        /// built from AnimationTheme.ToString(), as every builder here does.
        /// </summary>
        private void OnThemeBtnClicked(string obj)
        {
            AnimationTheme animationTheme = (AnimationTheme)System.Enum.Parse(typeof(AnimationTheme), obj);
            _animationData.Animations[(int)_currentEffect].Theme = animationTheme;
            StartAnimationPreview(_animationData);
            UpdateCommonButtonsEnableStatus();
        }
        #endregion

        #region Stage Parameters
        /// <summary>
        /// The four stage buttons for custom colors. Index i in this collection matches
        /// CustomColor[i] of the current effect, so the number of buttons caps how many stages can
        /// be shown.
        /// </summary>
        public ObservableCollection<IMenuItem> AddDelColorButtonCollection
        {
            get { return _addDelColorButtonCollection; }
            set { SetProperty(ref _addDelColorButtonCollection, value); }
        }
        /// <summary>
        /// Creates four fixed stage buttons. MenuData holds the 1-based stage number ("1" to "4")
        /// that the stage handlers parse and subtract one from. Only the first button starts
        /// visible and all start disabled, because UpdateStageEditedColor sets the real visibility,
        /// color and enabled state from the current CustomColor list. It also resets
        /// _selectedStageIndex to 0 so that the selection matches the fresh buttons.
        /// </summary>
        public ObservableCollection<IMenuItem> GetStageButtonCollection()
        {
            _selectedStageIndex = 0;
            ObservableCollection<IMenuItem> buttonCollection = new ObservableCollection<IMenuItem>();
            buttonCollection.Add(new KBLightingAniMenuItem
            {
                MenuName = "1",
                MenuCommand = StageSelectedCommand,
                MenuAddCommand = AddStageBtnCmd,
                MenuDeleteCommand = DelStageBtnCmd,
                MenuData = "1",
                MenuVisibility = true,
                MenuEnabled = false,
                MenuGroupName = "TuringAniDelColor",
                MenuImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                MenuImage2 = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png",
            });
            buttonCollection.Add(new KBLightingAniMenuItem
            {
                MenuName = "2",
                MenuCommand = StageSelectedCommand,
                MenuAddCommand = AddStageBtnCmd,
                MenuDeleteCommand = DelStageBtnCmd,
                MenuData = "2",
                MenuVisibility = false,
                MenuEnabled = false,
                MenuGroupName = "TuringAniDelColor",
                MenuImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                MenuImage2 = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png",
            });
            buttonCollection.Add(new KBLightingAniMenuItem
            {
                MenuName = "3",
                MenuCommand = StageSelectedCommand,
                MenuAddCommand = AddStageBtnCmd,
                MenuDeleteCommand = DelStageBtnCmd,
                MenuData = "3",
                MenuVisibility = false,
                MenuEnabled = false,
                MenuGroupName = "TuringAniDelColor",
                MenuImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                MenuImage2 = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png",
            });
            buttonCollection.Add(new KBLightingAniMenuItem
            {
                MenuName = "4",
                MenuCommand = StageSelectedCommand,
                MenuAddCommand = AddStageBtnCmd,
                MenuDeleteCommand = DelStageBtnCmd,
                MenuData = "4",
                MenuVisibility = false,
                MenuEnabled = false,
                MenuGroupName = "TuringAniDelColor",
                MenuImage = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                MenuImage2 = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png",
            });
            return buttonCollection;
        }

        /// <summary>
        /// Selection, add and delete each get their own lazily created command. The same three
        /// instances are shared by all four stage buttons, which tell them apart only by the string
        /// they pass.
        /// </summary>
        public DelegateCommand<string> StageSelectedCommand =>
            _stageSelectedCommand ?? (_stageSelectedCommand = new DelegateCommand<string>(OnStageSelectedClick));
        public DelegateCommand<string> AddStageBtnCmd =>
            _addStageBtnCmd ?? (_addStageBtnCmd = new DelegateCommand<string>(OnStageAddColorClick));
        public DelegateCommand<string> DelStageBtnCmd =>
            _delStageBtnCmd ?? (_delStageBtnCmd = new DelegateCommand<string>(OnStageDeleteClick));

        /// <summary>
        /// Deletes the clicked stage and then moves the selection to the new last stage. Example:
        /// with three colors, clicking delete on button "2" removes CustomColor[1] and leaves
        /// _selectedStageIndex at 1, the last of the remaining two.
        /// </summary>
        protected void OnStageDeleteClick(string obj)
        {
            _selectedStageIndex = int.Parse(obj.ToString()) - 1;
            EditColorStage(ChassisLightingConsts.PhaseButtonAction.Delete, _selectedStageIndex);
            _selectedStageIndex = _animationData.Animations[(int)_currentEffect].CustomColor.Count - 1;
            UpdateCommonButtonsEnableStatus();
        }

        /// <summary>
        /// Appends a stage and selects it. The index is taken from the list count after the add, so
        /// with two colors the new stage becomes index 2.
        /// </summary>
        protected void OnStageAddColorClick(string obj)
        {
            EditColorStage(ChassisLightingConsts.PhaseButtonAction.Add);
            _selectedStageIndex = _animationData.Animations[(int)_currentEffect].CustomColor.Count - 1;
            UpdateCommonButtonsEnableStatus();
        }


        /// <summary>
        /// Only changes which stage the picker edits. Through EditColorStage it neither alters the
        /// data nor restarts the preview.
        /// </summary>
        private void OnStageSelectedClick(string obj)
        {
            _selectedStageIndex = int.Parse(obj.ToString()) - 1;
            EditColorStage(ChassisLightingConsts.PhaseButtonAction.Select, _selectedStageIndex);
        }

        /// <summary>
        /// Performs one stage action on the current effect's CustomColor list. index is required
        /// for Delete and Select and ignored for Add. Add and Delete change the data, so they
        /// restart the preview. Select only moves the checked button and refills the picker.
        /// </summary>
        private void EditColorStage(ChassisLightingConsts.PhaseButtonAction act, int index = -1)
        {
            switch (act)
            {
                case ChassisLightingConsts.PhaseButtonAction.Add:
                    // New stages start as the application's "RedColor" resource. A missing or
                    // differently typed resource would add null, because of the as-cast.
                    _animationData.Animations[(int)_currentEffect].CustomColor.Add(Application.Current.Resources["RedColor"] as SolidColorBrush);
                    int iSeleIndex = _animationData.Animations[(int)_currentEffect].CustomColor.Count - 1;
                    UpdateStageEditedColor(iSeleIndex);
                    UpdateColorPickerValue(_animationData.Animations[(int)_currentEffect].CustomColor[iSeleIndex].ToString());
                    StartAnimationPreview(_animationData);
                    break;
                case ChassisLightingConsts.PhaseButtonAction.Delete:
                    // After removal the last remaining stage becomes selected. This needs at least
                    // one color left, which UpdateDeleteBtnVisibility provides by hiding the
                    // delete button while only one color exists.
                    _animationData.Animations[(int)_currentEffect].CustomColor.RemoveAt(index);
                    int iCurIndex = _animationData.Animations[(int)_currentEffect].CustomColor.Count - 1;
                    UpdateStageEditedColor(iCurIndex);
                    UpdateColorPickerValue(_animationData.Animations[(int)_currentEffect].CustomColor[iCurIndex].ToString());
                    StartAnimationPreview(_animationData);
                    break;
                case ChassisLightingConsts.PhaseButtonAction.Select:
                    UpdateStageEditedColor(index);
                    UpdateColorPickerValue(_animationData.Animations[(int)_currentEffect].CustomColor[index].ToString());
                    break;
            }
        }
        /// <summary>
        /// Redraws the four stage buttons from the current CustomColor list and checks the selected
        /// one. Example with two colors: buttons 0 and 1 are visible, enabled and painted with
        /// their colors; button 2 is hidden but left enabled; button 3 is hidden and disabled. Only
        /// the selected button is set checked here, and unchecking the others is left to the items
        /// themselves.
        /// </summary>
        protected void UpdateStageEditedColor(int selectedIdx)
        {
            for (int i = 0; i < AddDelColorButtonCollection.Count; i++)
            {
                KBLightingAniMenuItem item = (KBLightingAniMenuItem)AddDelColorButtonCollection[i];
                item.MenuEnabled = true;
                item.MenuVisibility = true;
                // Re-read on every pass so that the comparisons always use the current effect's
                // list even if the effect changed since the last call.
                BasicAnimation animation = _animationData.Animations[(int)_currentEffect];
                if (i < animation.CustomColor.Count)
                {
                    item.MenuBackgroundBrush = animation.CustomColor[i];
                }
                else if (i == animation.CustomColor.Count)
                {
                    item.MenuVisibility = false;
                }
                else
                {
                    item.MenuVisibility = false;
                    item.MenuEnabled = false;
                }
                if (i == selectedIdx)
                {
                    item.MenuChecked = true;
                    UpdateDeleteBtnVisibility(item, i);
                }
            }
        }

        /// <summary>
        /// Shows the delete button only on the selected stage, and only while more than one color
        /// exists. The UI therefore can never remove the last custom color, which the Delete path
        /// of EditColorStage relies on.
        /// </summary>
        protected void UpdateDeleteBtnVisibility(KBLightingAniMenuItem selectedItem, int index)
        {
            BasicAnimation animation = _animationData.Animations[(int)_currentEffect];
            foreach (KBLightingAniMenuItem item in AddDelColorButtonCollection)
            {
                item.MenuDeleteBtnVisibility = false;
                if (item == selectedItem && animation.CustomColor.Count > 1)
                {
                    item.MenuDeleteBtnVisibility = true;
                }
            }
        }

        #endregion

        #region Speed
        /// <summary>
        /// Speed of the current stage-based effect. AudioPulse and SystemVitals have no speed here,
        /// so for them the value is stored on the view model only.
        /// </summary>
        public KeyboardLightingConsts.LedRunSpeed Speed
        {
            get { return _speed; }
            set
            {
                // The switch runs even when SetProperty finds the value unchanged. Every
                // assignment, including the one UpdateSpeedSlider makes while loading, restarts
                // the preview and re-evaluates the buttons.
                SetProperty(ref _speed, value);
                switch (_currentEffect)
                {
                    case AnimationType.Breathing:
                    case AnimationType.ColorCycle:
                    case AnimationType.Blinking:
                    case AnimationType.Wave:
                        _animationData.Animations[(int)_currentEffect].Speed = _speed;
                        StartAnimationPreview(_animationData);
                        UpdateCommonButtonsEnableStatus();
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion

        #region Audio Mode 
        /// <summary>
        /// True only while AudioPulse is the selected effect (set in UpdateColorPickerVisibility).
        /// </summary>
        public bool AudioModeVisble
        {
            get { return _audioModeVisble; }
            set { SetProperty(ref _audioModeVisble, value); }
        }
        public ObservableCollection<IMenuItem> AudioModeButtonCollection
        {
            get { return _audioModeButtonCollection; }
            set { SetProperty(ref _audioModeButtonCollection, value); }
        }

        /// <summary>
        /// Treble/Bass pair with Treble checked. MenuData is a literal string that
        /// OnAudioModeClicked tests and UpdateButtonCheckStatus compares with
        /// AudioTrebleBass.ToString(), so the literals must match the enum names.
        /// </summary>
        private ObservableCollection<IMenuItem> GetAudioModeButtonCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                new KBLightingMenuItem()
                {
                    MenuName = Properties.Resources.Text_TrebleCapital,
                    MenuCommand = AudioModeClickedCommand,
                    MenuData = "Treble",
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuChecked = true,
                    MenuGroupName = "TuringAudioModeGroup"
                },
                new KBLightingMenuItem()
                {
                MenuName = Properties.Resources.Text_BassCapital,
                    MenuCommand = AudioModeClickedCommand,
                    MenuData = "Bass",
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = "TuringAudioModeGroup"
                },
            };
        }
        public DelegateCommand<string> AudioModeClickedCommand =>
           _audioModeClickCommand ?? (_audioModeClickCommand = new DelegateCommand<string>(OnAudioModeClicked));

        /// <summary>
        /// Any value other than exactly "Treble" selects Bass, so an unexpected MenuData still
        /// yields a valid mode.
        /// </summary>
        private void OnAudioModeClicked(string obj)
        {
            AudioTrebleBass mode = obj == "Treble" ? AudioTrebleBass.Treble : AudioTrebleBass.Bass;
            _animationData.AudioPulse.AudioPulse = mode;
            StartAnimationPreview(_animationData);
            UpdateCommonButtonsEnableStatus();
        }
        #endregion

        #region System Vitals
        /// <summary>
        /// Mirrors _animationData.SystemVital.Mode for binding. It is updated only when a
        /// system-vitals scheme button is clicked, not when data is reloaded.
        /// </summary>
        public SystemVitals CurrentSystemMode
        {
            get { return _currentSystemMode; }
            set { SetProperty(ref _currentSystemMode, value); }
        }
        public SystemVitalsPreset CurrentSystemPreset
        {
            get { return _currentSystemPreset; }
            set { SetProperty(ref _currentSystemPreset, value); }
        }
        public bool SystemVitalsSchemeButtonsVisible
        {
            get { return _systemVitalsSchemeButtonsVisible; }
            set { SetProperty(ref _systemVitalsSchemeButtonsVisible, value); }
        }
        public ObservableCollection<IMenuItem> SystemVitalsScheme_Collection
        {
            get { return _systemVitalsScheme_Collection; }
            set { SetProperty(ref _systemVitalsScheme_Collection, value); }
        }


        public ObservableCollection<IMenuItem> SystemVitalsTheme_Collection
        {
            get { return _systemVitalsTheme_Collection; }
            set { SetProperty(ref _systemVitalsTheme_Collection, value); }
        }

        /// <summary>
        /// Two gradient presets, neither checked at build time. UpdateButtonCheckStatus checks the
        /// one matching SystemVital.Preset. The preset also selects the color table that
        /// StartSystemVitalAnimation reads.
        /// </summary>
        private ObservableCollection<IMenuItem> GetSystemVitalsGradientButtonCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                new KBLightingMenuItem()
                {
                    MenuName = Properties.Resources.Text_Gradient1,
                    MenuImage = "/IXVEVO.Omen.TuringLightingModule;component/Assets/gradient-1.png",
                    MenuCommand = SystemVitalThemeButtonClickedCommand,
                    MenuData = SystemVitalsPreset.Gradient1.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = "TuringSystemVitalsGradientGroup"
                },
                new KBLightingMenuItem()
                {
                    MenuName = Properties.Resources.Text_Gradient2,
                    MenuImage = "/IXVEVO.Omen.TuringLightingModule;component/Assets/gradient-2.png",
                    MenuCommand = SystemVitalThemeButtonClickedCommand,
                    MenuData = SystemVitalsPreset.Gradient2.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = "TuringSystemVitalsGradientGroup"
                },
            };
        }


        /// <summary>
        /// GPU usage and GPU temperature as the two sources of the system-vitals preview. MenuData
        /// is the SystemVitals name that OnSystemVitalSchemeChecked parses.
        /// </summary>
        private ObservableCollection<IMenuItem> GetSystemVitalsSchemeButtonCollection()
        {
            string menuGroupName = "TuringSystemVitalSchemeGroup";
            return new ObservableCollection<IMenuItem>
            {
                new KBLightingMenuItem()
                {
                    MenuName = Properties.Resources.Text_GpuUsage,
                    MenuCommand = SystemVitalSchemeButtonClickedCommand,
                    MenuData = SystemVitals.GpuUtilization.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = menuGroupName
                },
                new KBLightingMenuItem()
                {
                    MenuName = Properties.Resources.Text_GPUTemperature,
                    MenuCommand = SystemVitalSchemeButtonClickedCommand,
                    MenuData = SystemVitals.GpuTemperature.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = menuGroupName
                },
            };
        }

        public DelegateCommand<string> SystemVitalSchemeButtonClickedCommand =>
           _systemVitalSchemeButtonClickedCommand ?? (_systemVitalSchemeButtonClickedCommand = new DelegateCommand<string>(OnSystemVitalSchemeChecked));
        public DelegateCommand<string> SystemVitalThemeButtonClickedCommand =>
           _systemVitalThemeButtonClickedCommand ?? (_systemVitalThemeButtonClickedCommand = new DelegateCommand<string>(OnSystemVitalThemeChecked));


        /// <summary>
        /// Stores the chosen source both in the bound property and in the data. The restarted
        /// preview thread reads the data copy.
        /// </summary>
        private void OnSystemVitalSchemeChecked(string obj)
        {
            CurrentSystemMode = (SystemVitals)System.Enum.Parse(typeof(SystemVitals), obj);
            _animationData.SystemVital.Mode = CurrentSystemMode;
            StartAnimationPreview(_animationData);
            UpdateCommonButtonsEnableStatus();
        }

        /// <summary>
        /// Stores the chosen gradient preset. The restarted preview rebuilds its color list from
        /// the preset's table.
        /// </summary>
        private void OnSystemVitalThemeChecked(string obj)
        {
            CurrentSystemPreset = (SystemVitalsPreset)System.Enum.Parse(typeof(SystemVitalsPreset), obj);
            _animationData.SystemVital.Preset = CurrentSystemPreset;
            StartAnimationPreview(_animationData);
            UpdateCommonButtonsEnableStatus();
        }
        #endregion

        #region Reset Button
        public IMenuItem ResetButton
        {
            get { return _resetButton; }
            set { SetProperty(ref _resetButton, value); }
        }
        /// <summary>
        /// The Reset button starts disabled. UpdateCommonButtonsEnableStatus enables it once the
        /// data differs from the Default sub-model. It shares CommonButtonsClickCommand with Apply
        /// and Discard.
        /// </summary>
        private IMenuItem GetResetButton()
        {
            var commonBtnStyle = Application.Current.Resources["StyleIntelOCButtonV2"] as Style;
            return new MenuItem()
            {
                MenuName = Properties.Resources.Text_ResetToDefault,
                MenuCommand = CommonButtonsClickCommand,
                MenuData = KeyboardLightingConsts.CommonButtonActions.Reset.ToString(),
                MenuStyle = commonBtnStyle,
                MenuVisibility = true,
                MenuEnabled = false
            };
        }
        #endregion

        #region Effect Combo Box
        public IMenuItem EffectComboBox
        {
            get { return _effectComboBox; }
            set { SetProperty(ref _effectComboBox, value); }
        }
        public DelegateCommand<ComboBoxMenuItem> ComboBoxSelectedChangeCommand =>
           _comboBoxSelectedChangeCommand ?? (_comboBoxSelectedChangeCommand = new DelegateCommand<ComboBoxMenuItem>(ComboBoxChange));

        /// <summary>
        /// Builds the effect selector with six entries in the order Breathing, ColorCycle,
        /// AudioPulse, SystemVitals, Blinking, Wave. ComboBoxChange turns the selected index into
        /// an AnimationType by number and UpdateUI sets the index from (int)type, so this order
        /// must match the enum's numeric values. Blinking and Wave are kept in the list but are
        /// visible only while TuringVisibility is Visible.
        /// </summary>
        private IMenuItem GetEffectComboBox()
        {
            var itemCombobox = new ComboBoxMenuItem
            {

                MenuStyle = Application.Current.Resources["ComboBoxDropDownNoMarginWithCustomContainerStyle"] as Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemWithVisibilityStyle2"] as Style,
                MenuSelectionChangedCommand = ComboBoxSelectedChangeCommand,
                MenuItemsSource = new ObservableCollection<IMenuItem>()
                {
                    new MenuItem()
                    {
                        MenuName = Properties.Resources.Text_Breathing,
                        MenuData = AnimationType.Breathing.ToString(),
                        MenuVisibility = true
                    },
                    new MenuItem()
                    {
                        MenuName = Properties.Resources.Text_ColorCycle,
                        MenuData = AnimationType.ColorCycle.ToString(),
                        MenuVisibility = true
                    },
                    new MenuItem()
                    {
                        MenuName = Properties.Resources.Text_AudioPulse,
                        MenuData = AnimationType.AudioPulse.ToString(),
                        MenuVisibility = true
                    },
                    new MenuItem()
                    {
                        MenuName = Properties.Resources.Text_SystemMonitoring,
                        MenuData = AnimationType.SystemVitals.ToString(),
                        MenuVisibility = true
                    },
                    new MenuItem()
                    {
                        MenuName = Properties.Resources.Text_Blinking,
                        MenuData = AnimationType.Blinking.ToString(),
                        MenuVisibility = TuringVisibility == Visibility.Visible
                    },
                    new MenuItem()
                    {
                        MenuName = Properties.Resources.Text_Wave,
                        MenuData = AnimationType.Wave.ToString(),
                        MenuVisibility = TuringVisibility == Visibility.Visible
                    }
                }
            };
            // The width depends on the longest localized item name, so it must be computed after
            // the items exist.
            CountingMaxLengthOfCombo(itemCombobox);
            itemCombobox.MenuWidth = _comboboxActualWidth;
            return itemCombobox;
        }

        /// <summary>
        /// Sets the combo width to 11 units per character of the longest item name, with a floor of
        /// 19 characters. Examples: if no name exceeds 19 characters, the width is 19 × 11 = 209; a
        /// 25-character name gives 275.
        /// </summary>
        private void CountingMaxLengthOfCombo(ComboBoxMenuItem comboObj)
        {
            int maxLenOfText = 19;
            foreach (IMenuItem item in comboObj.MenuItemsSource)
            {
                maxLenOfText = item.MenuName.Length > maxLenOfText ? item.MenuName.Length : maxLenOfText;
            }

            _comboboxActualWidth = maxLenOfText * 11;
        }

        /// <summary>
        /// Applies a new effect selection. It switches the theme list, reloads the picker from the
        /// effect's first stage or from the audio color, then restarts the preview and refreshes
        /// the speed slider, panel visibility, check marks and buttons. UpdateUI also calls it
        /// directly after setting MenuSelectedIndex, so it must work without a user click.
        /// </summary>
        private void ComboBoxChange(ComboBoxMenuItem obj)
        {
            // The index is parsed as a number, so index 4 becomes whatever AnimationType has value
            // 4. This depends on the combo order described in GetEffectComboBox.
            _currentEffect = (AnimationType)System.Enum.Parse(typeof(AnimationType), obj.MenuSelectedIndex.ToString());
            _animationData.Type = _currentEffect;
            // Only Breathing uses the short theme list. Every other effect, including AudioPulse
            // and SystemVitals, gets the color-cycle list even though those effects hide it.
            if (_currentEffect == AnimationType.Breathing)
            {
                ThemeButtonCollection = _breathingThemesCollection;
            }
            else
            {
                ThemeButtonCollection = _colorCycleThemesCollection;
            }
            switch (_currentEffect)
            {
                case AnimationType.Breathing:
                case AnimationType.ColorCycle:
                case AnimationType.Blinking:
                case AnimationType.Wave:
                    UpdateAdvColorPickerAppearance(_currentEffect);
                    // Changing effect always returns editing to stage 0, which every stage-based
                    // effect has.
                    _selectedStageIndex = 0;
                    UpdateStageEditedColor(_selectedStageIndex);
                    UpdateColorPickerValue(_animationData.Animations[(int)_currentEffect].CustomColor[_selectedStageIndex].ToString());
                    break;
                case AnimationType.AudioPulse:
                    // The zone item gets its own clone so that later edits to the audio color do
                    // not change the brush shown on the zone, and the reverse.
                    if (selectedZoneItem != null)
                    {
                        selectedZoneItem.MenuBackgroundBrush = _animationData.AudioPulse.ColorBrush.Clone();
                    }
                    UpdateAdvColorPickerAppearance(_currentEffect);
                    UpdateColorPickerValue(_animationData.AudioPulse.ColorBrush.ToString());
                    break;
            }
            // Restarts the preview before the other updates, so the Speed assignment in
            // UpdateSpeedSlider restarts it once more with the same data.
            StartAnimationPreview(_animationData);
            UpdateSpeedSlider();
            UpdateColorPickerVisibility();
            UpdateButtonCheckStatus();
            UpdateCommonButtonsEnableStatus();
        }
        #endregion

        #region Commom Buttons
        private DelegateCommand<string> CommonButtonsClickCommand =>
            _commonButtonsClickCommand ?? (_commonButtonsClickCommand = new DelegateCommand<string>(CommonButtonsClickCommandExcute));
        /// <summary>
        /// Discard is item 0 and Apply is item 1. UpdateCommonButtonsEnableStatus addresses them by
        /// these indexes, so the order must stay fixed. Both start disabled.
        /// </summary>
        private ObservableCollection<IMenuItem> GetCommonButtonCollection()
        {
            var commonBtnStyle = Application.Current.Resources["StyleIntelOCButtonV2"] as Style;

            return new ObservableCollection<IMenuItem>()
            {
                new MenuItem()
                {
                    MenuName = Properties.Resources.Text_DiscardChanges,
                    MenuCommand = CommonButtonsClickCommand,
                    MenuData = KeyboardLightingConsts.CommonButtonActions.Discard.ToString(),
                    MenuStyle = commonBtnStyle,
                    MenuVisibility = true,
                    MenuEnabled = false
                },
                new MenuItem()
                {
                    MenuName = Properties.Resources.Text_Apply,
                    MenuCommand = CommonButtonsClickCommand,
                    MenuData = KeyboardLightingConsts.CommonButtonActions.Apply.ToString(),
                    MenuStyle = commonBtnStyle,
                    MenuVisibility = true,
                    MenuEnabled = false
                }
            };
        }

        /// <summary>
        /// Enables the three action buttons from comparisons via ContentEquals. Reset is enabled
        /// when the data differs from the Default sub-model. Discard is enabled when it differs
        /// from UserStore. Apply is also enabled when the data equals UserStore but UserStore is
        /// not in animation mode, so the same settings can be applied when switching into animation
        /// mode. The null checks matter because the constructor triggers this method before the
        /// buttons exist.
        /// </summary>
        private void UpdateCommonButtonsEnableStatus()
        {
            if (ResetButton != null)
            {
                if (_animationData.ContentEquals(_model.SubModel[SubModelEnum.Default].GetAnimationData()))
                {
                    ResetButton.MenuEnabled = false;
                }
                else
                {
                    ResetButton.MenuEnabled = true;
                }
            }
            if (CommonButtonCollection != null)
            {
                // Apply is disabled only when both the content matches and the stored lighting
                // mode is already Animation.
                if (_animationData.ContentEquals(_model.SubModel[SubModelEnum.UserStore].GetAnimationData()) &&
                    TuringLightingModeEnum.Animation == _model.SubModel[SubModelEnum.UserStore].LightingMode)
                {
                    CommonButtonCollection[1].MenuEnabled = false;
                }
                else
                {
                    CommonButtonCollection[1].MenuEnabled = true;
                }
                CommonButtonCollection[0].MenuEnabled = _animationData.ContentEquals(_model.SubModel[SubModelEnum.UserStore].GetAnimationData()) ? false : true;
            }
        }

        /// <summary>
        /// Runs the action named by the button's MenuData. Discard and Reset replace _animationData
        /// with the copy returned by the model, and Apply hands the current data to the model. Any
        /// of the three then runs UpdateUI so that the combo, panels, check marks and preview
        /// follow the new data.
        /// </summary>
        private void CommonButtonsClickCommandExcute(string obj)
        {
            if (obj == KeyboardLightingConsts.CommonButtonActions.Discard.ToString())
            {
                _animationData = _model.DiscardInAnimationMode();
            }
            else if (obj == KeyboardLightingConsts.CommonButtonActions.Apply.ToString())
            {
                _model.ApplyInAnimationMode(_animationData);
            }
            else if (obj == KeyboardLightingConsts.CommonButtonActions.Reset.ToString())
            {
                _animationData = _model.ResetInAnimationMode();
            }
            UpdateUI();
        }
        #endregion
        #region Color Picker
        /// <summary>
        /// True for Custom-theme stage effects and for AudioPulse, which are the cases where a
        /// color is edited directly.
        /// </summary>
        public bool BasicAdvColorPickerVisible
        {
            get { return _basicAdvColorPickerVisible; }
            set { SetProperty(ref _basicAdvColorPickerVisible, value); }
        }
        /// <summary>
        /// One color button per entry in ColorPickerConsts.ColorList. The color string is both
        /// converted for display and kept as MenuData, so OnBasicColorButtonClick can convert it
        /// again.
        /// </summary>
        public ObservableCollection<IMenuItem> GetColorButtonCollection(string groupName)
        {

            ObservableCollection<IMenuItem> _buttonCollection = new ObservableCollection<IMenuItem>();
            foreach (string color in ColorPickerConsts.ColorList)
            {
                _buttonCollection.Add(new ColorPickerMenuItem()
                {
                    MenuColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(color),
                    MenuCommand = ColorClick,
                    MenuData = color,
                    MenuStyle = Application.Current.Resources["BorderColorButtonStyle"] as Style,
                    MenuGroupName = groupName
                });
            }
            return _buttonCollection;
        }


        protected DelegateCommand<string> ColorClick =>
            _colorClick ?? (_colorClick = new DelegateCommand<string>(OnBasicColorButtonClick));
        /// <summary>
        /// Applies a preset color to whatever is being edited. For stage effects it replaces the
        /// selected stage's color. For AudioPulse it replaces the audio color and paints the zone
        /// item with a clone. The picker is updated first so that it shows the chosen color.
        /// </summary>
        protected virtual void OnBasicColorButtonClick(string obj)
        {
            SolidColorBrush selectedColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(obj);
            UpdateColorPickerValue(selectedColor.ToString());

            switch (_currentEffect)
            {
                case AnimationType.Breathing:
                case AnimationType.ColorCycle:
                case AnimationType.Blinking:
                case AnimationType.Wave:
                    // _selectedStageIndex must be a valid index into the current CustomColor list.
                    // The stage handlers and ComboBoxChange keep it there.
                    _animationData.Animations[(int)_currentEffect].CustomColor[_selectedStageIndex] = selectedColor;
                    UpdateStageEditedColor(_selectedStageIndex);
                    break;
                case AnimationType.AudioPulse:
                    _animationData.AudioPulse.ColorBrush = selectedColor;
                    selectedZoneItem.MenuBackgroundBrush = selectedColor.Clone();
                    UpdateCommonButtonsEnableStatus();
                    break;
            }
            StartAnimationPreview(_animationData);
            UpdateCommonButtonsEnableStatus();
        }

        /// <summary>
        /// Basic and Advanced share the group name passed in, so the view can treat them as a
        /// single choice. Basic starts checked.
        /// </summary>
        private IMenuItem GetColorPickerBasicBtn(string groupName)
        {
            return new MenuItem()
            {
                MenuName = Properties.Resources.Text_Basic,
                MenuCommand = ColorPickerClickCommand,
                MenuData = KeyboardLightingConsts.ColorPicker.Basic.ToString(),
                MenuChecked = true,
                MenuGroupName = groupName
            };
        }
        private IMenuItem GetColorPickerAdvBtn(string groupName)
        {
            return new MenuItem()
            {
                MenuName = Properties.Resources.Text_Advanced,
                MenuCommand = ColorPickerClickCommand,
                MenuData = KeyboardLightingConsts.ColorPicker.Advanced.ToString(),
                MenuChecked = false,
                MenuGroupName = groupName
            };
        }
        private DelegateCommand<string> ColorPickerClickCommand =>
            _colorPickerClickCommand ?? (_colorPickerClickCommand = new DelegateCommand<string>(OnBasicAdvBtnClick));

        /// <summary>
        /// Lets the base class switch the picker mode, then reloads the picker from the stored
        /// color. After the switch, the new picker shows the saved stage or audio color rather than
        /// a leftover value.
        /// </summary>
        private void OnBasicAdvBtnClick(string obj)
        {
            ColorPickerSelChanged(obj);
            switch (_currentEffect)
            {
                case AnimationType.Breathing:
                case AnimationType.ColorCycle:
                case AnimationType.Blinking:
                case AnimationType.Wave:
                    UpdateColorPickerValue(_animationData.Animations[(int)_currentEffect].CustomColor[_selectedStageIndex].ToString());
                    break;
                case AnimationType.AudioPulse:
                    UpdateColorPickerValue(_animationData.AudioPulse.ColorBrush.ToString());
                    break;
            }
        }


        /// <summary>
        /// Both properties fill the same backing field. Whichever is read first creates the
        /// command, and the other returns that same instance.
        /// </summary>
        public DelegateCommand MouseLeftButtonUpCommand =>
            _mouseLeftButtonUpAndDragCompletedCommand ?? (_mouseLeftButtonUpAndDragCompletedCommand = new DelegateCommand(SliderThumbDragCompletedOrMouseUpOnTrack));
        public DelegateCommand DragCompletedCommand =>
            _mouseLeftButtonUpAndDragCompletedCommand ?? (_mouseLeftButtonUpAndDragCompletedCommand = new DelegateCommand(SliderThumbDragCompletedOrMouseUpOnTrack));

        /// <summary>
        /// Commits the hue slider's color only when a drag ends or the track is clicked, not on
        /// every value change. The preview and data therefore change once per gesture. Clones keep
        /// the stored color separate from HueThumbColor, which keeps changing.
        /// </summary>
        private void SliderThumbDragCompletedOrMouseUpOnTrack()
        {
            switch (_currentEffect)
            {
                case AnimationType.Breathing:
                case AnimationType.ColorCycle:
                case AnimationType.Blinking:
                case AnimationType.Wave:
                    _animationData.Animations[(int)_currentEffect].CustomColor[_selectedStageIndex] = HueThumbColor.Clone();
                    UpdateStageEditedColor(_selectedStageIndex);
                    break;
                case AnimationType.AudioPulse:
                    _animationData.AudioPulse.ColorBrush = HueThumbColor.Clone();
                    break;
            }
            StartAnimationPreview(_animationData);
            UpdateCommonButtonsEnableStatus();
        }

        #endregion

        #region Binding Parameters
        /// <summary>
        /// The brush the on-screen preview paints with. Each preview method replaces it or animates
        /// it, and StartAnimationPreview sets a fresh one on every restart.
        /// </summary>
        public SolidColorBrush SelectedColorBrush
        {
            get { return _selectedColorBrush; }
            set { SetProperty(ref _selectedColorBrush, value); }
        }

        /// <summary>
        /// Visible for NotWhiteRTXCard and for any value not listed. Collapsed for the four other
        /// listed values. GetEffectComboBox uses this value to show or hide the Blinking and Wave
        /// entries.
        /// </summary>
        public Visibility TuringVisibility => DeviceModel.OmenOptionalDevice.Value switch
        {
            OmenOptionalDeviceEnum.NotWhiteRTXCard => Visibility.Visible,
            OmenOptionalDeviceEnum.WhiteRTXCard => Visibility.Collapsed,
            OmenOptionalDeviceEnum.NotWhiteWithWhiteLedRTXCard => Visibility.Collapsed,
            OmenOptionalDeviceEnum.WhiteRTXCardWhiteLed => Visibility.Collapsed,
            OmenOptionalDeviceEnum.IncorrectWhiteRTXCard => Visibility.Collapsed,
            _ => Visibility.Visible,
        };

        /// <summary>
        /// Picks one of two image paths, depending on DeviceModel.IsWhiteRTXCard.
        /// </summary>
        public string RtxImage => DeviceModel.IsWhiteRTXCard ? "/IXVEVO.Omen.TuringLightingModule;component/Assets/img_geforcertx_white.png" : "/IXVEVO.Omen.TuringLightingModule;component/Assets/img_geforce rtx4080_4090.png";
        #endregion

        #region Helper Functions
        /// <summary>
        /// Sets which option panels are shown for the current effect. Stage effects show the scheme
        /// buttons and either the theme list or the color picker, depending on whether the theme is
        /// Custom. AudioPulse shows the audio-mode buttons and the picker. SystemVitals shows only
        /// its own scheme and gradient buttons. An unlisted type leaves every flag as it was.
        /// </summary>
        private void UpdateColorPickerVisibility()
        {
            switch (_animationData.Type)
            {
                case AnimationType.Breathing:
                case AnimationType.ColorCycle:
                case AnimationType.Blinking:
                case AnimationType.Wave:
                    SchemeButtonsVisible = true;
                    SystemVitalsSchemeButtonsVisible = false;
                    AudioModeVisble = false;
                    if (_animationData.Animations[(int)_animationData.Type].Theme == AnimationTheme.Custom)
                    {
                        ThemeButtonsVisible = false;
                        BasicAdvColorPickerVisible = true;
                    }
                    else
                    {
                        ThemeButtonsVisible = true;
                        BasicAdvColorPickerVisible = false;
                    }
                    break;
                case AnimationType.AudioPulse:
                    AudioModeVisble = true;
                    SchemeButtonsVisible = false;
                    SystemVitalsSchemeButtonsVisible = false;
                    ThemeButtonsVisible = false;
                    BasicAdvColorPickerVisible = true;
                    break;
                case AnimationType.SystemVitals:
                    SchemeButtonsVisible = false;
                    SystemVitalsSchemeButtonsVisible = true;
                    AudioModeVisble = false;
                    ThemeButtonsVisible = false;
                    BasicAdvColorPickerVisible = false;
                    break;
            }
        }

        /// <summary>
        /// Resyncs the whole page with _animationData after it has been replaced, for example on
        /// load, navigation or Discard/Apply/Reset. It selects the matching combo entry and runs
        /// ComboBoxChange for it, then repeats the visibility, check-mark, speed and button
        /// updates. If no combo entry matches the type, only these trailing updates run.
        /// </summary>
        private void UpdateUI()
        {
            AnimationType type = _animationData.Type;
            ComboBoxMenuItem combo = (ComboBoxMenuItem)EffectComboBox;
            foreach (IMenuItem item in combo.MenuItemsSource)
            {
                if (type.ToString() == item.MenuData)
                {
                    // The combo index is set from the enum value, which matches the list position
                    // only because of the fixed item order in GetEffectComboBox.
                    combo.MenuSelectedIndex = (int)type;
                    _currentEffect = type;
                    ComboBoxChange(combo);
                    break;
                }
            }

            UpdateSpeedSlider();
            UpdateColorPickerVisibility();
            UpdateButtonCheckStatus();
            UpdateCommonButtonsEnableStatus();
        }

        /// <summary>
        /// Sets check marks from the data so that reloaded settings are shown. For a Custom stage
        /// effect only the Custom scheme is checked, and the theme list keeps its previous check
        /// marks. Otherwise Themes is checked along with the theme button whose MenuData equals the
        /// stored theme name.
        /// </summary>
        private void UpdateButtonCheckStatus()
        {
            switch (_animationData.Type)
            {
                case AnimationType.Breathing:
                case AnimationType.ColorCycle:
                case AnimationType.Blinking:
                case AnimationType.Wave:
                    BasicAnimation animation = _animationData.Animations[(int)_animationData.Type];
                    if (animation.Theme == AnimationTheme.Custom)
                    {
                        foreach (IMenuItem btn in SchemeButtonCollection)
                        {
                            btn.MenuChecked = btn.MenuData == KeyboardLightingConsts.KbColorScheme.Custom.ToString();
                        }
                    }
                    else
                    {
                        foreach (IMenuItem btn in SchemeButtonCollection)
                        {
                            btn.MenuChecked = btn.MenuData == KeyboardLightingConsts.KbColorScheme.Themes.ToString();
                        }
                        foreach (IMenuItem btn in ThemeButtonCollection)
                        {
                            btn.MenuChecked = btn.MenuData == animation.Theme.ToString();
                        }
                    }
                    break;
                case AnimationType.AudioPulse:
                    foreach (IMenuItem btn in AudioModeButtonCollection)
                    {
                        btn.MenuChecked = btn.MenuData == _animationData.AudioPulse.AudioPulse.ToString();
                    }
                    break;
                case AnimationType.SystemVitals:
                    foreach (IMenuItem btn in SystemVitalsScheme_Collection)
                    {
                        btn.MenuChecked = btn.MenuData == _animationData.SystemVital.Mode.ToString();
                    }
                    foreach (IMenuItem btn in SystemVitalsTheme_Collection)
                    {
                        btn.MenuChecked = btn.MenuData == _animationData.SystemVital.Preset.ToString();
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// For stage effects the hue and intensity labels are cleared and the border height set to
        /// 0. For AudioPulse the localized labels and the constant border height are restored.
        /// SystemVitals leaves all three unchanged.
        /// </summary>
        private void UpdateAdvColorPickerAppearance(AnimationType type)
        {
            switch (type)
            {
                case AnimationType.Breathing:
                case AnimationType.ColorCycle:
                case AnimationType.Blinking:
                case AnimationType.Wave:
                    LabelHue = "";
                    LabelBright = "";
                    BorderHeight = 0;
                    break;
                case AnimationType.AudioPulse:
                    LabelHue = Properties.Resources.Text_Hue;
                    LabelBright = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Intensity;
                    BorderHeight = _colorPickerBorderHeight;
                    break;
            }
        }

        /// <summary>
        /// Copies the stored speed into Speed for stage effects. Because of the setter, this also
        /// writes the same value back and restarts the preview.
        /// </summary>
        private void UpdateSpeedSlider()
        {
            switch (_animationData.Type)
            {
                case AnimationType.Breathing:
                case AnimationType.ColorCycle:
                case AnimationType.Blinking:
                case AnimationType.Wave:
                    Speed = _animationData.Animations[(int)_animationData.Type].Speed;
                    break;
                default:
                    break;
            }
        }


        #region On-Screen Animation
        /// <summary>
        /// Brushes for the current preview, rebuilt on every start from the theme table, the custom
        /// stages or the system-vitals gradient. The animation methods assign elements of this list
        /// to SelectedColorBrush and animate them, so they are fresh brushes or clones rather than
        /// the stored ones.
        /// </summary>
        List<SolidColorBrush> _thisEffectColors { get; set; }

        /// <summary>
        /// Each current timeline is kept so that StopOnScreenAnimation can detach its Completed
        /// handler and end the chain.
        /// </summary>
        DoubleAnimation AnimationBreathing { get; set; }
        ColorAnimation AnimationColorCycle { get; set; }

        DoubleAnimation AnimationBlinking { get; set; }

        DoubleAnimation AnimationWave { get; set; }
        /// <summary>
        /// Created on first read, rotating about (75, 75) from angle 0. StartWaveAnimation and
        /// StopOnScreenAnimation start and clear its Angle animation.
        /// </summary>
        public RotateTransform WaveAniTransform
        {
            get
            {
                if (_waveAniTransform == null)
                {
                    _waveAniTransform = new RotateTransform(0, 75, 75);
                }
                return _waveAniTransform;
            }
        }

        /// <summary>
        /// Each entry is a two-element array: [0] is a start angle in degrees as a double, and [1]
        /// is a LinearGradientBrush. StartWaveAnimation fills four entries at 0, 90, 180 and 270
        /// degrees.
        /// </summary>
        public ObservableCollection<object[]> WaveColor
        {
            get { return _waveColor; }
            set { SetProperty(ref _waveColor, value); }
        }

        /// <summary>
        /// One step of the breathing preview, also called once by StartAnimationPreview to start
        /// it. It picks the next color, fades its opacity from 0 to 1 and back, and subscribes
        /// itself to Completed, so each finished pulse starts the next. Example with three colors:
        /// successive pulses use colors 0, 1, 2, 0, and so on.
        /// </summary>
        private void BreathingComplete(object sender, EventArgs e)
        {
            // The chain ends as soon as the LedPreview sub-model leaves animation mode, because no
            // new timeline is started.
            if (_model.SubModel[SubModelEnum.LedPreview].LightingMode != TuringLightingModeEnum.Animation)
            {
                return;
            }
            BasicAnimation currentAnimation = _animationData.Animations[(int)_currentEffect];

            // Wraps before reading, so the index is always in range. The list must hold at least
            // one brush.
            ColorArrayIndex %= _thisEffectColors.Count;
            SelectedColorBrush = _thisEffectColors[ColorArrayIndex];

            if (AnimationBreathing != null)
            {
                AnimationBreathing = null;
            }
            // The speed maps to seconds for one half of the pulse, since AutoReverse doubles it.
            // Example: Medium gives 5 s up and 5 s down.
            AnimationBreathing = new DoubleAnimation(0, 1, TimeSpan.FromSeconds(BreathingInterval[currentAnimation.Speed]));
            AnimationBreathing.AutoReverse = true;
            AnimationBreathing.Completed += BreathingComplete;
            // SnapshotAndReplace takes over from the current opacity value rather than jumping,
            // and drops any earlier opacity animation on that brush.
            SelectedColorBrush.BeginAnimation(Brush.OpacityProperty, AnimationBreathing, HandoffBehavior.SnapshotAndReplace);
            ColorArrayIndex++;
        }

        /// <summary>
        /// Fills _thisEffectColors for a stage effect. Preset themes take fresh brushes from the
        /// colors loaded from ThemeColorCode.json. Custom takes clones of the stored stages, so
        /// preview animations never touch the saved brushes. A theme outside the listed cases
        /// leaves the list empty.
        /// </summary>
        private void BuildOnScreenAnimationColorBrush(BasicAnimation animation)
        {
            _thisEffectColors = new List<SolidColorBrush>();
            switch (animation.Theme)
            {
                case AnimationTheme.Galaxy:
                case AnimationTheme.Volcano:
                case AnimationTheme.Jungle:
                case AnimationTheme.Ocean:
                case AnimationTheme.Unicorn:
                case AnimationTheme.Arcane:
                    // The dictionary indexer throws KeyNotFoundException if the JSON resource has
                    // no entry for this theme.
                    foreach (Color color in _animationThemesDictionary[animation.Theme])
                    {
                        _thisEffectColors.Add(new SolidColorBrush(color));
                    }
                    break;
                case AnimationTheme.Custom:
                    foreach (SolidColorBrush color in animation.CustomColor)
                    {
                        _thisEffectColors.Add(color.Clone());
                    }
                    break;
            }
        }
        /// <summary>
        /// One step of the color-cycle preview, chained through Completed. It snaps the brush to
        /// the current color, advances the index with wraparound, and animates from that color to
        /// the next. Example with three colors: c0→c1, then c1→c2, then c2→c0.
        /// </summary>
        private void ColorCycleComplete(object sender, EventArgs e)
        {
            if (_model.SubModel[SubModelEnum.LedPreview].LightingMode != TuringLightingModeEnum.Animation)
            {
                return;
            }
            BasicAnimation currentAnimation = _animationData.Animations[(int)_currentEffect];

            // Setting the base Color first means the animation starts from the exact list color
            // even on the first call, when SelectedColorBrush is a fresh brush.
            Color oldColor = _thisEffectColors[ColorArrayIndex].Color;
            SelectedColorBrush.Color = oldColor;
            ColorArrayIndex++;
            ColorArrayIndex %= _thisEffectColors.Count;
            Color newColor = _thisEffectColors[ColorArrayIndex].Color;

            if (AnimationColorCycle != null)
            {
                AnimationColorCycle = null;
            }
            // The duration in seconds comes from ColorCycleInterval, for example 2 s per
            // transition at Medium.
            AnimationColorCycle = new ColorAnimation(oldColor, newColor, TimeSpan.FromSeconds(ColorCycleInterval[currentAnimation.Speed]));
            AnimationColorCycle.Completed += ColorCycleComplete;
            SelectedColorBrush.BeginAnimation(SolidColorBrush.ColorProperty, AnimationColorCycle, HandoffBehavior.Compose);
        }

        /// <summary>
        /// One step of the blinking preview, chained through Completed. Steps alternate between on,
        /// which holds opacity at roughly 1, and off, which holds it at 0. Only the off step
        /// advances to the next color. Example with two colors at Medium (3 s): c0 shown 3 s, c0
        /// hidden 3 s, c1 shown 3 s, c1 hidden 3 s, and then c0 again.
        /// </summary>
        private void BlinkingCompleted(object sender, EventArgs e)
        {
            if (_model.SubModel[SubModelEnum.LedPreview].LightingMode != TuringLightingModeEnum.Animation)
            {
                return;
            }
            BasicAnimation currentAnimation = _animationData.Animations[(int)_currentEffect];
            // Read without wrapping, because the index is wrapped only after it is incremented in
            // the off branch. It therefore stays valid as long as it starts at 0, as
            // StartAnimationPreview ensures.
            SelectedColorBrush = _thisEffectColors[ColorArrayIndex];

            if (AnimationBlinking != null)
            {
                AnimationBlinking = null;
            }
            double oldAlpha, newAlpha;
            if (_blinkLightOn)
            {
                // A 0.99-to-1 animation keeps the color visible for the whole step while still
                // producing a timeline whose Completed event drives the chain.
                oldAlpha = 0.99; newAlpha = 1;
            }
            else
            {
                oldAlpha = 0; newAlpha = 0;
                ColorArrayIndex++;
                ColorArrayIndex %= _thisEffectColors.Count;
            }
            AnimationBlinking = new DoubleAnimation(oldAlpha, newAlpha, TimeSpan.FromSeconds(BlinkingInterval[currentAnimation.Speed]));
            AnimationBlinking.Completed += BlinkingCompleted;
            // The phase flips after the timeline is built, so the next call takes the other
            // branch. StartAnimationPreview sets it to true so that every run begins with an on
            // step.
            _blinkLightOn = !_blinkLightOn;
            SelectedColorBrush.BeginAnimation(Brush.OpacityProperty, AnimationBlinking, HandoffBehavior.SnapshotAndReplace);
        }

        /// <summary>
        /// Builds the four gradient segments of the wave preview and rotates them continuously. It
        /// starts from a fixed yellow, lime, blue and magenta palette and, for every theme except
        /// Galaxy, recolors the stops from _thisEffectColors according to how many colors there
        /// are. With zero or more than four colors none of the cases match, so the fixed palette
        /// remains.
        /// </summary>
        private void StartWaveAnimation()
        {
            if (_model.SubModel[SubModelEnum.LedPreview].LightingMode != TuringLightingModeEnum.Animation)
            {
                return;
            }
            BasicAnimation currentAnimation = _animationData.Animations[(int)_currentEffect];

            // The same collection is cleared and refilled rather than replaced, so existing
            // bindings keep seeing it. It is created only on the first run.
            if (WaveColor != null)
            {
                WaveColor.Clear();
            }
            else
            {
                WaveColor = new ObservableCollection<Object[]>();
            }

            if (AnimationWave != null)
            {
                AnimationWave = null;
                WaveAniTransform.BeginAnimation(RotateTransform.AngleProperty, null); // To Shut down Animation
            }

            int colorIndex = 0;
            int stopsIndex;
            // Builds four brushes of three stops each (at 0, 0.5 and 1). The starting color moves
            // by two per brush, so the brushes are Y-L-B, B-M-Y, Y-L-B and B-M-Y: brushes 0 and 2
            // match, and so do brushes 1 and 3.
            List<Color> yellowListOrdinary = new List<Color>() { Colors.Yellow, Colors.Lime, Colors.Blue, Colors.Magenta };
            for (int i = 0; i < yellowListOrdinary.Count; i++)
            {
                object[] colorObjects = new object[2];
                // Integer division gives 360 / 4 = 90, so the segments sit at 0, 90, 180 and 270
                // degrees.
                colorObjects[0] = (double)((360 / yellowListOrdinary.Count) * i); //degree
                LinearGradientBrush temp = new LinearGradientBrush();
                temp.StartPoint = new System.Windows.Point(0, 0);
                temp.EndPoint = new System.Windows.Point(1, 0);
                stopsIndex = colorIndex;
                temp.GradientStops.Add(new GradientStop(yellowListOrdinary[stopsIndex], 0));
                stopsIndex++; stopsIndex %= yellowListOrdinary.Count;
                temp.GradientStops.Add(new GradientStop(yellowListOrdinary[stopsIndex], 0.5));
                stopsIndex++; stopsIndex %= yellowListOrdinary.Count;
                temp.GradientStops.Add(new GradientStop(yellowListOrdinary[stopsIndex], 1));
                colorIndex += 2; colorIndex %= yellowListOrdinary.Count;
                colorObjects[1] = temp;
                WaveColor.Add(colorObjects);
            }
            if (currentAnimation.Theme != AnimationTheme.Galaxy)
            {
                // stopsIndex now counts all twelve stops across the four brushes (0 to 11) instead
                // of the position within one brush.
                colorIndex = 0;
                stopsIndex = colorIndex;
                switch (_thisEffectColors.Count)
                {
                    // With one color, every stop takes that color except stop 0 of the first brush
                    // and stop 2 of the last brush, which are black and give the ring a dark gap.
                    case 1:
                        foreach (object[] item in WaveColor)
                        {
                            foreach (GradientStop gradientStop in ((LinearGradientBrush)item[1]).GradientStops)
                            {
                                gradientStop.Color = _thisEffectColors[colorIndex].Color;
                                if (stopsIndex == 0 || stopsIndex == 11)
                                {
                                    gradientStop.Color = Colors.Black;
                                }
                                else
                                {
                                    gradientStop.Color = _thisEffectColors[colorIndex].Color;
                                }
                                stopsIndex++;
                            }
                        }
                        break;
                    // With two colors, stop 0 takes color 0, stops 1 to 6 take color 1, and stops
                    // 7 to 11 take color 0 again. Stops 0 and 6 each switch the index for the
                    // stops after them.
                    case 2:
                        foreach (object[] item in WaveColor)
                        {
                            foreach (GradientStop gradientStop in ((LinearGradientBrush)item[1]).GradientStops)
                            {
                                gradientStop.Color = _thisEffectColors[colorIndex].Color;
                                if (stopsIndex == 0)
                                {
                                    colorIndex += 1;
                                }
                                else if (stopsIndex == 6)
                                {
                                    colorIndex = 0;
                                }
                                stopsIndex++;
                            }
                        }
                        break;
                    // With three colors the brushes become c0-c0-c0, c0-c1-c1, c1-c1-c2 and
                    // c2-c2-c0. The index advances after stop 0 of brush 1 and after stop 1 of
                    // brushes 2 and 3, wrapping to 0 in the last brush.
                    case 3:
                        for (int i = 0; i < WaveColor.Count; i++)
                        {
                            LinearGradientBrush temp = (LinearGradientBrush)WaveColor[i][1];
                            switch (i)
                            {
                                case 0:
                                    foreach (GradientStop gradientStop in temp.GradientStops)
                                    {
                                        gradientStop.Color = _thisEffectColors[colorIndex].Color;
                                    }
                                    break;
                                case 1:
                                    for (int j = 0; j < temp.GradientStops.Count; j++)
                                    {
                                        temp.GradientStops[j].Color = _thisEffectColors[colorIndex].Color;
                                        if (j == 0)
                                        {
                                            colorIndex++;
                                        }
                                    }
                                    break;
                                case 2:
                                case 3:
                                    for (int j = 0; j < temp.GradientStops.Count; j++)
                                    {
                                        temp.GradientStops[j].Color = _thisEffectColors[colorIndex].Color;
                                        if (j == 1)
                                        {
                                            colorIndex++;
                                            colorIndex %= _thisEffectColors.Count;
                                        }
                                    }
                                    break;
                            }
                        }
                        break;
                    // With four colors each brush blends from one color to the next: c0-c0-c1,
                    // c1-c1-c2, c2-c2-c3 and c3-c3-c0, because the index advances just before each
                    // brush's last stop.
                    case 4:
                        foreach (object[] item in WaveColor)
                        {
                            LinearGradientBrush temp = (LinearGradientBrush)item[1];
                            foreach (GradientStop gradientStop in temp.GradientStops)
                            {
                                if (temp.GradientStops.Last() == gradientStop)
                                {
                                    colorIndex++;
                                    colorIndex %= _thisEffectColors.Count;
                                }
                                gradientStop.Color = _thisEffectColors[colorIndex].Color;
                            }
                        }
                        break;
                }
            }
            // One full turn takes WaveInterval seconds (1, 3 or 5) and repeats until
            // StopOnScreenAnimation clears the Angle animation.
            AnimationWave = new DoubleAnimation(0, 360, TimeSpan.FromSeconds(WaveInterval[currentAnimation.Speed]));
            AnimationWave.RepeatBehavior = RepeatBehavior.Forever;
            WaveAniTransform.BeginAnimation(RotateTransform.AngleProperty, AnimationWave);
        }

        /// <summary>
        /// The single entry point for restarting the preview after any change. It stops everything
        /// running, resets the color index and the shared brush, forces the data's Type to the
        /// selected effect, starts the matching preview, and finally pushes the data to the
        /// LedPreview sub-model. The stop must come first, or the old Completed chain or polling
        /// thread would keep overwriting SelectedColorBrush.
        /// </summary>
        private void StartAnimationPreview(TuringLightingAnimationInfo animationInfo)
        {
            StopOnScreenAnimation();

            // The chained handlers assume a fresh run starts at color 0. Blinking in particular
            // reads its index without wrapping.
            ColorArrayIndex = 0;
            SelectedColorBrush = new SolidColorBrush();
            // Writes the selected effect into the data that is passed in. When that is
            // _animationData, its stored Type changes to match the combo.
            animationInfo.Type = _currentEffect;
            switch (_currentEffect)
            {
                case AnimationType.Breathing:
                    BuildOnScreenAnimationColorBrush(animationInfo.Animations[(int)_currentEffect]);
                    BreathingComplete(this, null);
                    break;
                case AnimationType.ColorCycle:
                    BuildOnScreenAnimationColorBrush(animationInfo.Animations[(int)_currentEffect]);
                    ColorCycleComplete(this, null);
                    break;
                case AnimationType.Blinking:
                    BuildOnScreenAnimationColorBrush(animationInfo.Animations[(int)_currentEffect]);
                    _blinkLightOn = true;
                    BlinkingCompleted(this, null);
                    break;
                case AnimationType.Wave:
                    BuildOnScreenAnimationColorBrush(animationInfo.Animations[(int)_currentEffect]);
                    StartWaveAnimation();
                    break;
                case AnimationType.AudioPulse:
                    SelectedColorBrush = animationInfo.AudioPulse.ColorBrush.Clone();
                    break;
                case AnimationType.SystemVitals:
                    StartSystemVitalAnimation();
                    break;
            }
            // Pushed after the on-screen preview has started, so the sub-model receives the data
            // with the Type corrected above.
            _model.SubModel[SubModelEnum.LedPreview].SetAnimationData(animationInfo);
        }

        /// <summary>
        /// Ends every preview type. It detaches the Completed handlers so that no chain schedules
        /// another step, removes the wave rotation by passing null to BeginAnimation, and ends the
        /// polling thread. It is safe to call when nothing runs, since every branch checks for null
        /// first.
        /// </summary>
        private void StopOnScreenAnimation()
        {
            if (AnimationColorCycle != null)
            {
                AnimationColorCycle.Completed -= ColorCycleComplete;
                AnimationColorCycle.BeginTime = null;
            }
            if (AnimationBreathing != null)
            {
                AnimationBreathing.Completed -= BreathingComplete;
                AnimationBreathing.BeginTime = null;
            }
            if (AnimationBlinking != null)
            {
                AnimationBlinking.Completed -= BlinkingCompleted;
                AnimationBlinking.BeginTime = null;
            }
            if (AnimationWave != null)
            {
                AnimationWave = null;
                WaveColor.Clear();
                WaveAniTransform.BeginAnimation(RotateTransform.AngleProperty, null);
            }

            // Setting the event makes the thread's WaitOne return true, so its loop ends. The
            // thread is then aborted and the field cleared, so that a later start creates a new
            // one.
            if (_systemVitalsThread != null)
            {
                _systemVitalsManualResetEvent.Set();
                _systemVitalsThread.Abort();
                _systemVitalsThread = null;
            }
        }
        /// <summary>
        /// Starts the system-vitals preview. Once a second a background thread reads the chosen GPU
        /// figure and, on the UI thread, shows the gradient entry at that index. Example: a reading
        /// of 42 shows _thisEffectColors[42]. The gradient table must therefore have more entries
        /// than the largest value that can arrive.
        /// </summary>
        private void StartSystemVitalAnimation()
        {
            // A cloned snapshot, so that the thread keeps reading one fixed Mode even if the UI
            // changes _animationData while it runs.
            SystemVitalsData sysData =
                (SystemVitalsData)_animationData.SystemVital.Clone();

            _thisEffectColors = new List<SolidColorBrush>();
            foreach (Color color in _systemVitalMultiGradientColorTable[sysData.Preset])
            {
                _thisEffectColors.Add(new SolidColorBrush(color));
            }

            // StartAnimationPreview has already stopped any earlier thread, so this matters only
            // when the method is reached some other way.
            if (_systemVitalsThread != null)
            {
                StopOnScreenAnimation();
            }
            _systemVitalsThread = new Thread(async () =>
                {
                    _systemVitalsManualResetEvent.Reset();
                    // WaitOne returns false on each 1-second timeout and true once the event is
                    // set, so the loop polls once per second until StopOnScreenAnimation signals
                    // it.
                    while (_systemVitalsManualResetEvent.WaitOne(TimeSpan.FromSeconds(1)) == false)
                    {
                        double percentage = GetSystemVitalValue(sysData.Mode);

                        await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            // Property assignment must run on the UI thread, hence the dispatcher.
                            // The cast truncates, so 42.9 would select entry 42.
                            SelectedColorBrush = _thisEffectColors[(int)percentage];
                        }));
                    }
                });
            // Background with the lowest priority, so that the polling thread never keeps the
            // process alive or competes with the UI.
            _systemVitalsThread.IsBackground = true;
            _systemVitalsThread.Priority = ThreadPriority.Lowest;
            _systemVitalsThread.Start();
        }

        /// <summary>
        /// Static, so one pipe server and one GPU data snapshot serve the whole process. The
        /// constructor starts the server only when none exists yet.
        /// </summary>
        private static PipeServer _pipeServer_PerformanceMonitor = null;
        private static string _pipeServer_PerformanceMonitorName = string.Empty;
        /// <summary>
        /// Last received GPU figures. ReceiveMsg_PerformanceMonitor writes it on the UI thread and
        /// GetSystemVitalValue reads it from the polling thread.
        /// </summary>
        private static PerformanceMonitorData_Simple _gpu_Perf_Data = new PerformanceMonitorData_Simple() { };

        /// <summary>
        /// Returns the current GPU usage or temperature from the shared snapshot, 0 for any other
        /// source, and clamps negative readings to 0, so the caller's index is never negative.
        /// </summary>
        private double GetSystemVitalValue(SystemVitals vitals)
        {
            double result;
            switch (vitals)
            {
                case SystemVitals.GpuUtilization:
                    result = _gpu_Perf_Data.UsageInt;
                    break;
                case SystemVitals.GpuTemperature:
                    result = _gpu_Perf_Data.TemperatureInt;
                    break;
                default:
                    result = 0;
                    break;
            }
            result = result < 0.0 ? 0.0 : result;
            return result;
        }

        #endregion
        #region Config file
        /// <summary>
        /// Colors per theme and per gradient preset, filled from embedded JSON resources by the
        /// loaders below and read by every preview start.
        /// </summary>
        private static Dictionary<AnimationTheme, List<Color>> _animationThemesDictionary = new Dictionary<AnimationTheme, List<Color>>();
        private static Dictionary<SystemVitalsPreset, List<Color>> _systemVitalMultiGradientColorTable = new Dictionary<SystemVitalsPreset, List<Color>>();

        /// <summary>
        /// Shape of one entry in ThemeColorCode.json: the theme, read from the "AnimationTheme"
        /// property, and its color strings, read from "Data".
        /// </summary>
        internal class ThemeColorCode
        {
            [JsonProperty("AnimationTheme")]
            public AnimationTheme Theme { get; set; }
            [JsonProperty("Data")]
            public List<string> Data { get; set; }
        }

        /// <summary>
        /// Reads the embedded resource named by filePath (a manifest resource name, not a disk
        /// path), parses it as a list of ThemeColorCode, and stores the colors of each theme. Each
        /// string goes through BrushConverter and the solid brush's Color is kept, so every entry
        /// must describe a solid color.
        /// </summary>
        public static void InitialAnimationThemesFromJson(string filePath)
        {
            BrushConverter converter = new BrushConverter();
            using (Stream fileStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(filePath))
            {
                var themeColorCodes = JsonConvert.DeserializeObject<List<ThemeColorCode>>(new StreamReader(fileStream).ReadToEnd());
                foreach (ThemeColorCode themeColorCode in themeColorCodes)
                {
                    List<Color> colorsTemp = new List<Color>();
                    foreach (var data in themeColorCode.Data)
                    {
                        // A non-solid brush string would fail the SolidColorBrush cast.
                        colorsTemp.Add(((SolidColorBrush)converter.ConvertFromString(data)).Color);
                    }
                    _animationThemesDictionary.Add(themeColorCode.Theme, colorsTemp);
                }
            }
        }

        /// <summary>
        /// Pipe callback for performance data. Only messages of type PerfRev are handled. Their
        /// SendParameter is parsed as JSON and copied into the static snapshot, and this runs on
        /// the UI thread through Dispatcher.Invoke.
        /// </summary>
        private void ReceiveMsg_PerformanceMonitor(object obj)
        {
            PerseusRevMsg message = (PerseusRevMsg)obj;
            if (message.FuncType == (int)PipeMessageType.PerfRev)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    PerformanceMonitorData_Simple data = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
                    PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpu_Perf_Data, data);
                });
            }
        }

        /// <summary>
        /// Reads one embedded JSON array of color strings and stores it as the color table of the
        /// given preset. StartSystemVitalAnimation indexes that table directly by the GPU reading.
        /// </summary>
        public static void InitialSystemVitalGradientColorTableFromJson(string filePath, SystemVitalsPreset preset)
        {
            List<Color> colorsTemp = new List<Color>();
            using (Stream fileStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(filePath))
            {
                var colorStrings = JsonConvert.DeserializeObject<List<string>>(new StreamReader(fileStream).ReadToEnd());
                foreach (string colorString in colorStrings)
                {
                    colorsTemp.Add((Color)ColorConverter.ConvertFromString(colorString));
                }
                _systemVitalMultiGradientColorTable.Add(preset, colorsTemp);
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Wires up the page in dependency order. Color tables are loaded before anything can start
        /// a preview. The model and data are read before any collection is built. The stage buttons
        /// exist before UpdateStageEditedColor runs, and the combo box exists before UpdateUI casts
        /// it. It then subscribes to window-state changes and starts the shared performance pipe
        /// server.
        /// </summary>
        public TuringLightingAnimationControlViewModel(
            IAnalyticsService analyticsService,
            Models.ITuringLightingControlModel model,
            IRegionManager regionManager)
            : base(analyticsService, Orientation.Vertical)
        {
            _comboboxActualWidth = 208;
            _blinkLightOn = true;
            _systemVitalsManualResetEvent = new ManualResetEvent(false);
            selectedZoneItem = new SelectedZoneMenuItem();
            selectedZoneItem.MenuBackgroundBrush = new SolidColorBrush();

            // Every preview depends on these tables, so they are loaded before the first call to
            // UpdateSpeedSlider.
            InitialAnimationThemesFromJson("IXVEVO.Omen.TuringLightingModule.JSON.ThemeColorCode.json");
            InitialSystemVitalGradientColorTableFromJson("IXVEVO.Omen.TuringLightingModule.JSON.Gradient1.json", SystemVitalsPreset.Gradient1);
            InitialSystemVitalGradientColorTableFromJson("IXVEVO.Omen.TuringLightingModule.JSON.Gradient2.json", SystemVitalsPreset.Gradient2);

            _model = model;

            _regionManager = regionManager;

            // Editing starts from the stored user settings, and the stored Type decides the
            // initial effect and theme list.
            _animationData = _model.SubModel[SubModelEnum.UserStore].GetAnimationData();
            _currentEffect = _animationData.Type;

            SchemeButtonCollection = GetSchemeButtons();

            _colorCycleThemesCollection = GetColorCycleThemeButtons();
            _breathingThemesCollection = GetBreathingThemeButtons();
            // When SnowballLightingHelper.IsArcane is true, an Arcane theme button is put at the
            // front of both theme lists, checked.
            if (SnowballLightingHelper.IsArcane)
            {
                _colorCycleThemesCollection.Insert(0, new KBLightingMenuItem()
                {
                    MenuName = "Arcane",
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/lighting-arcane-theme.png",
                    MenuCommand = ThemeBtnClickedCmd,
                    MenuData = AnimationTheme.Arcane.ToString(),
                    MenuStyle = Application.Current.Resources["ShorterThemeMenuButtonStyle"] as Style,
                    MenuVisibility = true,
                    MenuChecked = true,
                    MenuGroupName = "TuringThemeGroup"
                });
                _breathingThemesCollection.Insert(0, new KBLightingMenuItem()
                {
                    MenuName = "Arcane",
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/lighting-arcane-theme.png",
                    MenuCommand = ThemeBtnClickedCmd,
                    MenuData = AnimationTheme.Arcane.ToString(),
                    MenuStyle = Application.Current.Resources["ShorterThemeMenuButtonStyle"] as Style,
                    MenuVisibility = true,
                    MenuChecked = true,
                    MenuGroupName = "TuringThemeGroup"
                });
            }

            // Breathing and, at this point, AudioPulse and SystemVitals get the breathing list.
            // This choice holds only until UpdateUI runs ComboBoxChange, which applies its own
            // rule.
            if (_currentEffect == AnimationType.ColorCycle || _currentEffect == AnimationType.Blinking || _currentEffect == AnimationType.Wave)
            {
                ThemeButtonCollection = _colorCycleThemesCollection;
            }
            else
            {
                ThemeButtonCollection = _breathingThemesCollection;
            }

            AudioModeButtonCollection = GetAudioModeButtonCollection();

            SystemVitalsScheme_Collection = GetSystemVitalsSchemeButtonCollection();
            SystemVitalsTheme_Collection = GetSystemVitalsGradientButtonCollection();
            // This assignment already restarts the preview. UpdateCommonButtonsEnableStatus skips
            // its work here because the action buttons are created further down and are still
            // null.
            UpdateSpeedSlider();

            ColorButtonCollection = GetColorButtonCollection("TuringBasicColorBtn");
            ColorPickerBasicBtn = GetColorPickerBasicBtn("BasicAdvButton");
            ColorPickerAdvancedBtn = GetColorPickerAdvBtn("BasicAdvButton");


            // Also resets _selectedStageIndex to 0 before the stage color is loaded further down.
            AddDelColorButtonCollection = GetStageButtonCollection();
            VisibilityBasic = Visibility.Visible;

            BrightValueChanged =
                new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnBrightValueChanged);
            HueValueChanged =
                new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnHueValueChanged);
            HueSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-hue-gradient.png";
            BrightSliderImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-gradient.png";

            // The picker starts with labels and border for AudioPulse.
            // UpdateAdvColorPickerAppearance, called through UpdateUI, clears them for the stage
            // effects.
            LabelHue = Properties.Resources.Text_Hue;
            LabelBright = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Intensity;
            BorderHeight = _colorPickerBorderHeight;
            BorderWidth = _colorPickerWidthGap;

            UpdateColorPickerVisibility();

            // Loads the picker from the first stage or the audio color. SystemVitals has no
            // editable color, so it is skipped.
            switch (_currentEffect)
            {
                case AnimationType.Breathing:
                case AnimationType.ColorCycle:
                case AnimationType.Blinking:
                case AnimationType.Wave:
                    UpdateStageEditedColor(_selectedStageIndex);
                    UpdateColorPickerValue(_animationData.Animations[(int)_currentEffect].CustomColor[_selectedStageIndex].ToString());
                    break;
                case AnimationType.AudioPulse:
                    UpdateColorPickerValue(_animationData.AudioPulse.ColorBrush.ToString());
                    break;
            }

            CommonButtonCollection = GetCommonButtonCollection();
            ResetButton = GetResetButton();
            EffectComboBox = GetEffectComboBox();

            // The first full sync, which selects the combo entry and starts the preview with all
            // buttons in place.
            UpdateUI();

            // Lets the page pause its preview when the main window is minimized and resume it when
            // restored.
            TuringLightingEvent<System.Windows.WindowState>.Instance.Subscribe(OnWindowStateChange);

            // The pipe name carries the process's session id, so separate user sessions get
            // separate pipes. The same name is registered with the performance monitor on
            // navigation.
            _pipeServer_PerformanceMonitorName = @"IXVEVO.Omen.TuringLightingModule.ViewModels" + Process.GetCurrentProcess().SessionId;
            // Started on a task so that the constructor does not wait for the server. The null
            // check keeps a single shared server per process.
            Task.Factory.StartNew(() =>
            {
                if (_pipeServer_PerformanceMonitor == null)
                {
                    _pipeServer_PerformanceMonitor = new PipeServerV3(_pipeServer_PerformanceMonitorName,
                        ReceiveMsg_PerformanceMonitor, false, null, 3);
                    _pipeServer_PerformanceMonitor.StartServer();
                }
            });
        }

        /// <summary>
        /// Restarts the preview when the window returns to Normal and stops it when minimized, but
        /// only while this page is the active view in "TuringLightingRegion". Maximized changes
        /// nothing. Exceptions are logged rather than rethrown, which also covers a region with no
        /// active view, where views is null.
        /// </summary>
        private void OnWindowStateChange(System.Windows.WindowState state)
        {
            try
            {
                var views = _regionManager.Regions["TuringLightingRegion"].ActiveViews.FirstOrDefault();
                // Matches on the active view's string form, so a view whose ToString does not
                // contain this text leaves the preview alone.
                if (!views.ToString().Contains("TuringLightingAnimationControl"))
                {
                    return;
                }

                switch (state)
                {
                    case WindowState.Normal:
                        StartAnimationPreview(_animationData);
                        break;
                    case WindowState.Maximized:
                        break;
                    case WindowState.Minimized:
                        StopOnScreenAnimation();
                        break;
                }
            }
            catch (System.Exception e)
            {
                this.LogError(e.ToString());
            }
        }

        #region override methods
        /// <summary>
        /// Runs each time the page is shown. It registers for performance updates under the pipe
        /// name, puts the LED preview into animation mode, reloads the stored settings (dropping
        /// edits that were not applied), and restarts the preview. The mode must be Animation
        /// before StartAnimationPreview, or the chained preview steps return at once.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            PerformanceMonitorHelper.RegisterPerformanceMonitoring(true, _pipeServer_PerformanceMonitorName, default(PerformanceMonitorRegisterType), 1000);
            _model.SubModel[SubModelEnum.LedPreview].LightingMode = TuringLightingModeEnum.Animation;
            // Each visit starts from UserStore, so unapplied changes from a previous visit are not
            // kept.
            _animationData = _model.SubModel[SubModelEnum.UserStore].GetAnimationData();
            _model.SubModel[SubModelEnum.LedPreview].SetAnimationData(_animationData);
            _model.SubModel[SubModelEnum.LedPreview].LightingMode = TuringLightingModeEnum.Animation;
            UpdateUI();
            UpdateStageEditedColor(_selectedStageIndex);
            UpdateColorPickerValue();
            StartAnimationPreview(_animationData);
        }

        /// <summary>
        /// Always true, so navigation reuses this instance instead of creating a new view model.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Runs when the page is left. It puts the stored settings back on the LED preview so
        /// unapplied edits are no longer shown, stops every on-screen animation and the polling
        /// thread, and unregisters the performance monitor.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            _animationData = _model.SubModel[SubModelEnum.UserStore].GetAnimationData();
            _model.SubModel[SubModelEnum.LedPreview].SetAnimationData(_animationData);
            StopOnScreenAnimation();
            PerformanceMonitorHelper.RegisterPerformanceMonitoring(false, _pipeServer_PerformanceMonitorName, default(PerformanceMonitorRegisterType), 1000);
        }
        #endregion

        #region field
        private bool _schemeButtonsVisible;
        private ObservableCollection<IMenuItem> _schemeButtonCollection;

        private DelegateCommand<string> _schemeBtnClickedCmd;

        private bool _themeButtonsVisible;
        private ObservableCollection<IMenuItem> _themeButtonCollection;

        private ObservableCollection<IMenuItem> _breathingThemesCollection;
        private ObservableCollection<IMenuItem> _colorCycleThemesCollection;

        private DelegateCommand<string> _themeBtnClickedCmd;

        private ObservableCollection<IMenuItem> _addDelColorButtonCollection;
        private DelegateCommand<string> _stageSelectedCommand;
        private DelegateCommand<string> _addStageBtnCmd;
        private DelegateCommand<string> _delStageBtnCmd;

        private KeyboardLightingConsts.LedRunSpeed _speed;

        private bool _audioModeVisble;
        private ObservableCollection<IMenuItem> _audioModeButtonCollection;
        private DelegateCommand<string> _audioModeClickCommand;

        private SystemVitals _currentSystemMode;
        private SystemVitalsPreset _currentSystemPreset;
        private bool _systemVitalsSchemeButtonsVisible;
        private ObservableCollection<IMenuItem> _systemVitalsScheme_Collection;
        private ObservableCollection<IMenuItem> _systemVitalsTheme_Collection;
        private DelegateCommand<string> _systemVitalSchemeButtonClickedCommand;

        private DelegateCommand<string> _systemVitalThemeButtonClickedCommand;

        private IMenuItem _resetButton;

        private IMenuItem _effectComboBox;
        private int _comboboxActualWidth;
        private DelegateCommand<ComboBoxMenuItem> _comboBoxSelectedChangeCommand;

        private DelegateCommand<string> _commonButtonsClickCommand;

        private bool _basicAdvColorPickerVisible;

        private DelegateCommand<string> _colorClick;

        private DelegateCommand<string> _colorPickerClickCommand;

        private DelegateCommand _mouseLeftButtonUpAndDragCompletedCommand;

        private ITuringLightingControlModel _model;

        private IRegionManager _regionManager;

        /// <summary>
        /// Both the selected effect and the index into _animationData.Animations.
        /// StartAnimationPreview copies it into _animationData.Type.
        /// </summary>
        private AnimationType _currentEffect;
        protected LightingZoneMenuItem turingSelectedZoneItem;

        private SolidColorBrush _selectedColorBrush;

        private TuringLightingAnimationInfo _animationData;

        private const double _colorPickerWidthGap = 48.0;
        private const double _colorPickerBorderHeight = 20;

        /// <summary>
        /// 0-based index of the custom stage being edited. Stage buttons pass 1-based numbers that
        /// are converted on arrival.
        /// </summary>
        private int _selectedStageIndex;
        /// <summary>
        /// Position in _thisEffectColors for the chained previews. It is reset to 0 on every start.
        /// </summary>
        private int ColorArrayIndex;

        /// <summary>
        /// Seconds for each half of a breathing pulse, by speed: Slow 2, Medium 5, Fast 10.
        /// </summary>
        private static readonly Dictionary<KeyboardLightingConsts.LedRunSpeed, double> BreathingInterval = new Dictionary<KeyboardLightingConsts.LedRunSpeed, double>()
        {
            {KeyboardLightingConsts.LedRunSpeed.Slow, 2 },
            {KeyboardLightingConsts.LedRunSpeed.Medium, 5 },
            {KeyboardLightingConsts.LedRunSpeed.Fast, 10  }
        };

        /// <summary>
        /// Seconds per color-cycle transition (Slow 1, Medium 2, Fast 4). The same statement also
        /// declares BlinkingInterval: seconds per on or off step (Slow 1, Medium 3, Fast 6).
        /// </summary>
        private static readonly Dictionary<KeyboardLightingConsts.LedRunSpeed, double> ColorCycleInterval = new Dictionary<KeyboardLightingConsts.LedRunSpeed, double>()
        {
            {KeyboardLightingConsts.LedRunSpeed.Slow, 1 },
            {KeyboardLightingConsts.LedRunSpeed.Medium, 2 },
            {KeyboardLightingConsts.LedRunSpeed.Fast, 4 }
        }; private static readonly Dictionary<KeyboardLightingConsts.LedRunSpeed, double> BlinkingInterval = new Dictionary<KeyboardLightingConsts.LedRunSpeed, double>()
        {
            {KeyboardLightingConsts.LedRunSpeed.Slow, 1 },
            {KeyboardLightingConsts.LedRunSpeed.Medium, 3 },
            {KeyboardLightingConsts.LedRunSpeed.Fast, 6 }
        };

        /// <summary>
        /// Seconds per full turn of the wave rotation: Slow 1, Medium 3, Fast 5.
        /// </summary>
        private static readonly Dictionary<KeyboardLightingConsts.LedRunSpeed, double> WaveInterval = new Dictionary<KeyboardLightingConsts.LedRunSpeed, double>()
        {
            {KeyboardLightingConsts.LedRunSpeed.Slow, 1 },
            {KeyboardLightingConsts.LedRunSpeed.Medium, 3 },
            {KeyboardLightingConsts.LedRunSpeed.Fast, 5 }
        };

        private RotateTransform _waveAniTransform;
        private ObservableCollection<Object[]> _waveColor;
        /// <summary>
        /// True when the next blinking step is an on step. StartAnimationPreview sets it to true
        /// before the first step.
        /// </summary>
        private bool _blinkLightOn;
        private Thread _systemVitalsThread;
        /// <summary>
        /// Starts unsignaled, and the polling thread resets it on start. StopOnScreenAnimation sets
        /// it so that the thread's loop ends.
        /// </summary>
        private readonly ManualResetEvent _systemVitalsManualResetEvent;
        #endregion
    }
    #endregion
}
