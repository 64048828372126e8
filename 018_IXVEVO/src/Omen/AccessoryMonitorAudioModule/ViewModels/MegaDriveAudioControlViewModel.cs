/*
 * Backs an audio control view: it builds four audio-mode entries, ten equalizer band sliders, a
 * preset list split into "Factory" presets read from a JSON resource and "User" presets loaded
 * from the model, and three confirmation mask pages. A slider move marks the state dirty and,
 * after a 500 ms quiet period, sends all ten band values to the model and then rechecks whether
 * the audio HID device is present. Selecting, editing, duplicating or deleting a preset, and
 * leaving the module, all check the shared _isEQDataChanged flag. When the flag is set they record
 * the pending action in _navigateState and open the "LeaveMask" page, whose Continue or Cancel
 * handler later finishes or undoes that action. The constructor merges the style dictionaries
 * before it builds the bands and presets, because every builder reads its styles from them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using IXVEVO.Omen.AccessoryMonitorAudioModule.Enums;
using IXVEVO.Omen.AccessoryMonitorAudioModule.Models;
using IXVEVO.Omen.AccessoryMonitorAudioModule.Properties;
using IXVEVO.Omen.AccessoryMonitorAudioModule.Structs;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.AudioDevice.Structs;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using Newtonsoft.Json;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;
using CommonResources = IXVEVO.Omen.Core.UI.Common.Properties.Resources;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.ViewModels
{
    /// <summary>
    /// Created for MegaDriveAudioControlView
    /// </summary>
    public class MegaDriveAudioControlViewModel : BaseMainViewModel
    {
        #region Events

        /// <summary>
        /// Resource name passed to CommonDataStructureHelper in InitializeEQPresets; the JSON read
        /// from it is deserialized into the AudioEQModel list that feeds the "Factory" presets.
        /// </summary>
        private readonly string EqJsonFile = "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.MegaDrive.EqualizerPreset.json";

        /// <summary>
        /// Backing field for the command that every band slider raises when its value changes;
        /// OnEQValueChangedkEvent creates it on first use.
        /// </summary>
        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> _onEQValueChangedkEvent;
        /// <summary>
        /// Shared by the Save As, Save and Discard Changes buttons; each button's own label text
        /// arrives as the string parameter.
        /// </summary>
        private DelegateCommand<string> _onCommonButtonClickEvent;

        #endregion Events

        #region Properties

        private TooltipControlViewModel _equalizerPresetsTooltipVM;

        public TooltipControlViewModel EqualizerPresetsTooltipVM
        {
            get => _equalizerPresetsTooltipVM;
            set => SetProperty(ref _equalizerPresetsTooltipVM, value);
        }

        private TooltipControlViewModel _tenBandEqualizerTooltipVM;

        public TooltipControlViewModel TenBandEqualizerTooltipVM
        {
            get => _tenBandEqualizerTooltipVM;
            set => SetProperty(ref _tenBandEqualizerTooltipVM, value);
        }

        /// <summary>
        /// Ten band sliders in the order built by GetAudioEQBandsCollection; index i here matches
        /// index i of an AudioEQModel's EQValues.
        /// </summary>
        public ObservableCollection<AudioSliderModel> AudioBandsCollection { get; set; }

        public IMenuItem PowerBy { get; set; }

        public IMenuItem StringBass { get; set; }

        public IMenuItem StringMid { get; set; }

        public IMenuItem StringTreble { get; set; }

        /// <summary>
        /// Its MenuName holds the name of the preset whose values are on the sliders. Save, Save
        /// As, Discard and renames all find the active preset by this text, so it must stay in step
        /// with the preset names.
        /// </summary>
        public IMenuItem ActiveEQText { get; set; }

        public IMenuItem EQText { get; set; }

        public IMenuItem ButtonDiscardChange { get; set; }

        public AudioSliderModel HeadPhone { get; set; }

        public TextBlockTipModel BandEqualizer { get; set; }

        public EQBandBackgroundControl EQBandBackground { get; set; }

        public ObservableCollection<MaskPageModel> MaskPageCollection { get; set; }

        private Visibility _eqVisibility = Visibility.Collapsed;

        public Visibility EqVisibility
        {
            get => _eqVisibility;
            set => SetProperty(ref _eqVisibility, value);
        }

        private Visibility _disconnectedVisibility = Visibility.Collapsed;

        /// <summary>
        /// Visible only while Custom mode is applied and no audio HID device is found;
        /// UpdateUsbConnectivity sets it from a background task.
        /// </summary>
        public Visibility DisconnectedVisibility
        {
            get => _disconnectedVisibility;
            set => SetProperty(ref _disconnectedVisibility, value);
        }

        /// <summary>
        /// Index 0 is Save As and index 1 is Save; OnEQValueChanged depends on this order when it
        /// enables only the first.
        /// </summary>
        public ObservableCollection<IMenuItem> CommonButtonCollection { get; set; }

        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> OnEQValueChangedkEvent
        {
            get
            {
                // Created lazily on first read and reused afterwards, so every slider built by
                // GetAudioBandSliderControl shares one command instance.
                return _onEQValueChangedkEvent ?? (_onEQValueChangedkEvent = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnEQValueChanged));
            }
        }

        internal DelegateCommand<string> OnCommonButtonClickEvent
        {
            get
            {
                return _onCommonButtonClickEvent ?? (_onCommonButtonClickEvent = new DelegateCommand<string>(OnCommonButtonClick));
            }
        }

        /// <summary>
        /// Assigned in Initialize10Bands; a mouse press on the control commits any preset name that
        /// is still being edited.
        /// </summary>
        public DelegateCommand<MouseButtonEventArgs> OnUserControlMouseDown { get; set; }

        /// <summary>
        /// Builds the sliders, labels and buttons, then the debounce timer. It must run after
        /// _localResourceDictionary is filled and before InitializeEQPresets, whose first preset
        /// load writes to the sliders, ActiveEQText and the timer.
        /// </summary>
        protected virtual void Initialize10Bands()
        {
            AudioBandsCollection = GetAudioEQBandsCollection();
            InitializeTexts();

            // The description is non-empty, so GetTextBlockTipModel leaves the info tip on this
            // header visible.
            BandEqualizer = GetTextBlockTipModel(Resources.Text_BandEq, Resources.Text_10BandEqualizerDescription, TitleString.Band_Equalizer, _localResourceDictionary["AudioBaseTextBlockStyle"] as Style);

            // Axis labels for the band chart; "+10", "0" and "-10" match the MaxValue and MinValue
            // given to each slider.
            EQBandBackground = new EQBandBackgroundControl
            {
                UnitTitle = new MenuItem { MenuName = "Hz" },
                BackgrundImagePath = "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/Hz@3x.png",
                TopUnit = new MenuItem { MenuName = "dB" },
                BottomUnit = new MenuItem { MenuName = "dB" },
                TopUnitValue = new MenuItem { MenuName = "+10" },
                MiddleUnitValue = new MenuItem { MenuName = "0" },
                BottomUnitValue = new MenuItem { MenuName = "-10" },
            };
            // Starts disabled, and only a slider change in OnEQValueChanged enables it. It shares
            // the common button command, which tells the buttons apart by MenuData.
            ButtonDiscardChange = new MenuItem
            {
                MenuName = Resources.Text_DiscardChanges,
                MenuStyle = _localResourceDictionary["AudioCommonButtonStyle"] as Style,
                MenuCommand = OnCommonButtonClickEvent,
                MenuData = Resources.Text_DiscardChanges,
                MenuVisibility = true,
                MenuEnabled = false
            };
            CommonButtonCollection = GetCommonBtnCollection();
            OnUserControlMouseDown = new DelegateCommand<MouseButtonEventArgs>(OnUserControlMouseDownEvent);

            // One-shot 500 ms timer. With AutoReset false it fires once per Start, and
            // SetActiveAudioEQ restarts it on every change, so a burst of slider moves sends a
            // single update 500 ms after the last one.
            _setActiveAudioEQtimer = new Timer(500);
            _setActiveAudioEQtimer.AutoReset = false;
            _setActiveAudioEQtimer.Elapsed += SetActiveAudioEQHandler;
        }

        Timer _setActiveAudioEQtimer;
        /// <summary>
        /// Runs when the debounce timer elapses. No SynchronizingObject is set, so Elapsed is
        /// raised on a thread-pool thread, not on the UI thread.
        /// </summary>
        private void SetActiveAudioEQHandler(object sender, EventArgs e)
        {
            // Slider values are strings such as "+10", "0" or "-3"; int.Parse accepts the leading
            // sign and yields [10, 0, -3, ...] in band order.
            var e2 = AudioBandsCollection.Select(x => { return (x.AudioSlider as AudioSliderItem).SliderValue; }).ToList().Select(int.Parse).ToList();
            _model.SetAudioEQ((List<int>)e2);
            // Rechecks device presence so that DisconnectedVisibility reflects the state after the
            // write.
            UpdateUsbConnectivity();
        }

        private void SetActiveAudioEQ()
        {
            // Calling Stop before Start resets the countdown, so the 500 ms window always restarts
            // from the latest call.
            _setActiveAudioEQtimer.Stop();
            _setActiveAudioEQtimer.Start();
        }

        private void OnUserControlMouseDownEvent(MouseButtonEventArgs obj)
        {
            // A preset whose DataName.MenuEnabled is false is the one being renamed; a click
            // anywhere on the control commits that rename as if Return had been pressed.
            var firstOrDefault = AudioPresetList.OMENDataCollection.FirstOrDefault(x => !x.DataName.MenuEnabled);
            if (firstOrDefault != null)
            {
                SetDataItemName(firstOrDefault, Key.Return);
            }
        }

        /// <summary>
        /// Both buttons start disabled; OnEQValueChanged and SetAllCommonbuttonStatus turn them on
        /// and off.
        /// </summary>
        private ObservableCollection<IMenuItem> GetCommonBtnCollection()
        {
            var collection = new ObservableCollection<IMenuItem>
             {
                 new MenuItem()
                 {
                   MenuName=Resources.Text_SaveAs,
                   MenuStyle= _localResourceDictionary["AudioCommonButtonStyle"] as Style,
                   MenuCommand=OnCommonButtonClickEvent,
                   MenuData = Resources.Text_SaveAs,
                   MenuVisibility=true,
                   MenuEnabled=false
                 },

                  new MenuItem()
                 {
                   MenuName=Resources.Text_Save,
                   MenuStyle= _localResourceDictionary["AudioCommonButtonStyle"] as Style,
                   MenuCommand=OnCommonButtonClickEvent,
                   MenuData = Resources.Text_Save,
                   MenuVisibility=true,
                   MenuEnabled=false
                 }
             };

            return collection;
        }

        /// <summary>
        /// Gives Discard Changes and every button in CommonButtonCollection the same enabled state.
        /// </summary>
        protected void SetAllCommonbuttonStatus(bool isEnable)
        {
            ButtonDiscardChange.MenuEnabled = isEnable;
            foreach (var item in CommonButtonCollection)
            {
                item.MenuEnabled = isEnable;
            }
        }

        /// <summary>
        /// The strings "+10" and "-10" bound each slider; SetAudioBandsCollectionValue later
        /// replaces the starting value "0".
        /// </summary>
        private AudioSliderModel GetAudioBandSliderControl(string menuName)
        {
            string maxValue = "+10";
            string minValue = "-10";
            var sliderControl = new AudioSliderModel
            {
                SliderTopText = GetTextBlockTipModel(menuName, string.Empty, TitleString.None, _localResourceDictionary["SliderTopTextStyle"] as Style),
                AudioSlider = new AudioSliderItem
                {
                    MenuName = menuName,
                    MenuStyle = _localResourceDictionary["CustomAudioSlider"] as Style,
                    MaxValue = maxValue,
                    MinValue = minValue,
                    SliderValueChanged = OnEQValueChangedkEvent,
                    SliderValue = "0"
                }
            };

            return sliderControl;
        }

        private ObservableCollection<AudioSliderModel> GetAudioEQBandsCollection()
        {
            var topBandNames = new List<string> { "200", "400", "600", "800", "1K", "2K", "3K", "4K", "6K", "8K" };

            var collection = new ObservableCollection<AudioSliderModel>();
            foreach (var item in topBandNames)
            {
                collection.Add(GetAudioBandSliderControl(item));
            }

            return collection;
        }

        /// <summary>
        /// Loads a preset into the UI: it sets the header name and each slider, ends any name edit,
        /// and restarts the debounce timer so the values reach the device after 500 ms.
        /// </summary>
        protected void SetAudioBandsCollectionValue(AudioEQModel eqModel)
        {
            ActiveEQText.MenuName = eqModel.EQName;

            // The loop runs over EQValues, not over the sliders, so a preset must hold at most ten
            // values; with fewer, the remaining sliders keep their previous values. Example: [3,
            // 0, -2] sets the 200, 400 and 600 sliders to "3", "0" and "-2".
            for (int i = 0; i < eqModel.EQValues.Count; i++)
            {
                var ctrl = AudioBandsCollection[i].AudioSlider as AudioSliderItem;
                string sliderValue = eqModel.EQValues[i].ToString();
                ctrl.SliderValue = sliderValue;
            }
            AudioPresetList.SetEditNameDisable();
            SetActiveAudioEQ();
        }

        /// <summary>
        /// Handles a value change on any slider: it marks the edits as unsaved, enables the buttons
        /// that apply, and restarts the debounce timer.
        /// </summary>
        protected virtual void OnEQValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            // The slider's DataContext is the AudioSliderItem it is bound to; an item with an
            // empty MenuName is ignored and the event is marked handled.
            var sliderItem = (obj.Source as FrameworkElement).DataContext as AudioSliderItem;
            if (string.IsNullOrEmpty(sliderItem.MenuName))
            {
                obj.Handled = true;
                return;
            }
            _isEQDataChanged = true;

            // Looks up the active preset's name in the "Factory" list.
            var dataItem = (AudioPresetList.DataListTopButtonCollection.FirstOrDefault(x => x.MenuName.Equals("Factory")) as OMENModeDataItem).ModeDataList.FirstOrDefault(x => x.DataName.MenuName.Equals(ActiveEQText.MenuName));
            if (dataItem != null)
            {
                // For a "Factory" preset only Discard Changes and Save As (index 0) are enabled,
                // and Save keeps its current state; for any other preset all three buttons are
                // enabled.
                ButtonDiscardChange.MenuEnabled = CommonButtonCollection[0].MenuEnabled = _isEQDataChanged;
            }
            else
            {
                SetAllCommonbuttonStatus(_isEQDataChanged);
            }
            SetActiveAudioEQ();
        }

        /// <summary>
        /// ActiveEQText starts as "Default" until InitializePresetUserData finds the stored preset
        /// and renames it.
        /// </summary>
        private void InitializeTexts()
        {
            PowerBy = new MenuItem
            {
                MenuName = "Powered by C-Media Xear™",
                MenuStyle = _localResourceDictionary["AudioPowerByStyle"] as Style
            };

            StringBass = new MenuItem
            {
                MenuName = Resources.Text_Bass,
                MenuStyle = _localResourceDictionary["SliderTopTextStyle"] as Style
            };

            StringMid = new MenuItem
            {
                MenuName = Resources.Text_Mid,
                MenuStyle = _localResourceDictionary["SliderTopTextStyle"] as Style
            };

            StringTreble = new MenuItem
            {
                MenuName = Resources.Text_Treble,
                MenuStyle = _localResourceDictionary["SliderTopTextStyle"] as Style
            };

            ActiveEQText = new MenuItem
            {
                MenuName = "Default",
                MenuStyle = _localResourceDictionary["SelectedEQTextStyle"] as Style
            };

            EQText = new MenuItem
            {
                MenuName = Resources.Text_ActivePrese + ": ",
                MenuStyle = _localResourceDictionary["SliderTopTextStyle"] as Style
            };
        }

        /// <summary>
        /// Handles Save, Save As and Discard Changes, telling them apart by the label string the
        /// button passes; it does nothing when no preset matches ActiveEQText.
        /// </summary>
        protected virtual void OnCommonButtonClick(string obj)
        {
            var chooseData = AudioPresetList.GetOMENDataModelByName(ActiveEQText.MenuName);
            if (chooseData == null)
            {
                return;
            }

            var s = chooseData.DataObject as AudioEQModel;

            if (obj.Equals(Resources.Text_Save))
            {
                var values = AudioBandsCollection
                    .Select(x => { return (x.AudioSlider as AudioSliderItem).SliderValue; })
                    .ToList().Select(int.Parse).ToList();

                // If a preset is in name-edit mode, Save stores that preset's model under the name
                // currently typed for it. Otherwise the slider values overwrite the active
                // preset's EQValues and its name is refreshed from the list entry.
                var dataItem = AudioPresetList.OMENDataCollection.FirstOrDefault(x => !x.DataName.MenuEnabled);
                if (dataItem != null)
                {
                    s = dataItem.DataObject as AudioEQModel;

                    s.EQName = dataItem.DataName.MenuName;
                }
                else
                {
                    s.EQValues = values;
                    s.EQName = chooseData.DataName.MenuName;
                }

                // save AudioData
                _model.SavePresetData(true, s);
                // Leaves name-edit mode in the list once the data is saved.
                AudioPresetList.SetEditNameDisable();
            }
            else if (obj.Equals(Resources.Text_SaveAs))
            {
                // Save As only opens the name mask, prefilled with the active name, the Text_User
                // resource and " 01"; the actual save happens in OnSaveCurrentAsMaskButtonClick.
                var maskItem = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals("SaveCurrentAsMask"));
                maskItem.MaskWarningText.MenuVisibility = false;
                maskItem.MaskText.MenuVisibility = true;
                maskItem.MaskInputText.MenuName = chooseData.DataName.MenuName + " " + Resources.Text_User + " 01";
            }
            else if (obj.Equals(Resources.Text_DiscardChanges))
            {
                // Discard first drops any typed but uncommitted name by restoring it from the
                // model, then reloads the active preset's stored values onto the sliders.
                var dataItem = AudioPresetList.OMENDataCollection.FirstOrDefault(x => !x.DataName.MenuEnabled);
                if (dataItem != null)
                {
                    dataItem.DataName.MenuName = (dataItem.DataObject as AudioEQModel).EQName;
                }

                SetAudioBandsCollectionValue(chooseData.DataObject as AudioEQModel);
            }

            // Save As is excluded because its mask can still be cancelled; after Save or Discard
            // the edits are clean and all three buttons are disabled.
            if (!obj.Equals(Resources.Text_SaveAs))
            {
                _isEQDataChanged = false;
                SetAllCommonbuttonStatus(_isEQDataChanged);
            }
        }

        #endregion Properties

        #region Relays

        /// <summary>
        /// Commands for the three mask pages, each created on first read; the mask buttons pass
        /// their label text as the parameter.
        /// </summary>
        private DelegateCommand<string> _onDeleteMaskButtonClickEvent;

        private DelegateCommand<string> OnDeleteMaskButtonClickEvent
        {
            get
            {
                return _onDeleteMaskButtonClickEvent ?? (_onDeleteMaskButtonClickEvent = new DelegateCommand<string>(OnDeleteMaskButtonClick));
            }
        }

        private DelegateCommand<string> _onLeaveMaskButtonClickEvent;

        private DelegateCommand<string> OnLeaveMaskButtonClickEvent
        {
            get
            {
                return _onLeaveMaskButtonClickEvent ?? (_onLeaveMaskButtonClickEvent = new DelegateCommand<string>(OnLeaveMaskButtonClick));
            }
        }

        private DelegateCommand<string> _onSaveCurrentAsMaskButtonClickEvent;

        private DelegateCommand<string> OnSaveCurrentAsMaskButtonClickEvent
        {
            get { return _onSaveCurrentAsMaskButtonClickEvent ?? (_onSaveCurrentAsMaskButtonClickEvent = new DelegateCommand<string>(OnSaveCurrentAsMaskButtonClick)); }
        }

        private DelegateCommand<object> _displayAudioCheckedCommand;

        /// <summary>
        /// The handler reads DisplayAudioEnabled and ignores the command parameter.
        /// </summary>
        public DelegateCommand<object> DisplayAudioCheckedCommand
        {
            get
            {
                return _displayAudioCheckedCommand ?? (_displayAudioCheckedCommand = new DelegateCommand<object>(OnDisplayAudioCheckedCommand));
            }
        }

        #endregion Relays

        #region Fields

        /// <summary>
        /// Key of the preset last targeted by edit, delete or duplicate; the mask handlers act on
        /// it later, once the user confirms.
        /// </summary>
        protected string _selectedOMENDataKey = string.Empty;
        protected ResourceDictionary _localResourceDictionary;
        protected bool _isEQDataChanged;
        /// <summary>
        /// One-shot flag: while it is set, the next selection change that has an added item is
        /// swallowed and the flag is cleared.
        /// </summary>
        protected bool _isCancelListboxSelect;
        /// <summary>
        /// The action waiting on the "LeaveMask" page; it is reset to None whenever that page
        /// closes.
        /// </summary>
        protected NavigateState _navigateState;
        /// <summary>
        /// Held only while a module change waits for confirmation; ContinueNavigation is called on
        /// it when the user picks Continue.
        /// </summary>
        private BlockModuleNavigationParameter _moduleNavigateCallBack;
        /// <summary>
        /// The list item that was selected before a blocked selection change, used to restore the
        /// selection if the user cancels.
        /// </summary>
        protected OMENDataControlModel _previousSelectedData;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Order matters: the model comes first, then the merged style dictionaries, then the
        /// masks, bands and presets, each builder reading styles and state set up by the steps
        /// before it.
        /// </summary>
        public MegaDriveAudioControlViewModel()
        {
            _model = new MegaDriveAudioControlModel(_displayProduct);

            // Custom properties for current control
            var EqStyleDictionary = new ResourceDictionary() { Source = new Uri("/IXVEVO.Omen.AccessoryMonitorAudioModule;component/Styles/AudioEqualizerPresetsStyle.xaml", UriKind.RelativeOrAbsolute) };
            var TenBandStyleDictionary = new ResourceDictionary() { Source = new Uri("/IXVEVO.Omen.AccessoryMonitorAudioModule;component/Styles/Audio10bandsStyle.xaml", UriKind.RelativeOrAbsolute) };
            var CommonStyleDictionary = new ResourceDictionary() { Source = new Uri("/IXVEVO.Omen.AccessoryMonitorAudioModule;component/Styles/AudioCommonStyle.xaml", UriKind.RelativeOrAbsolute) };

            // Later lookups such as "AudioCommonButtonStyle" search all three merged dictionaries.
            _localResourceDictionary = new ResourceDictionary();
            _localResourceDictionary.MergedDictionaries.Add(EqStyleDictionary);
            _localResourceDictionary.MergedDictionaries.Add(TenBandStyleDictionary);
            _localResourceDictionary.MergedDictionaries.Add(CommonStyleDictionary);

            InitUiControls();
            Initialize10Bands();
            InitializeEQPresets();
        }
        /// <summary>
        /// Runs on a background task. The banner is shown only in Custom mode and only when
        /// AudioHidDeviceExist reports no device; in every other mode it is hidden.
        /// </summary>
        void UpdateUsbConnectivity()
        {
            Task.Run(async () =>
            {
                DisplayAudioMode appliedAudioMode = _model.AppliedDataInfo.AudioMode;
                bool isAccessoryConnected = await _model.AudioHidDeviceExist();
                if (appliedAudioMode == DisplayAudioMode.Custom)
                {
                    DisconnectedVisibility = isAccessoryConnected ? Visibility.Collapsed : Visibility.Visible;
                }
                else
                {
                    DisconnectedVisibility = Visibility.Collapsed;
                }
            });
        }

        /// <summary>
        /// Called with fresh audio data: it updates the EQ panel and the banner, reloads user
        /// presets and the stored selection, applies the "All" filter, then fetches the
        /// audio-enabled state.
        /// </summary>
        protected override void RefreshSetting(AudioDataInfo dataInfo)
        {
            base.RefreshSetting(dataInfo);
            EqVisibility = dataInfo.AudioMode == DisplayAudioMode.Custom ? Visibility.Visible : Visibility.Collapsed;

            UpdateUsbConnectivity();

            InitializePresetUserData();
            if (FilterEqClickCommand.CanExecute("All"))
            {
                FilterEqClickCommand.Execute("All");
            }
            // Wait(3000) blocks the caller for at most three seconds. If the status call takes
            // longer, the method returns anyway and DisplayAudioEnabled is set whenever the task
            // finishes.
            Task.Run(async () =>
            {
                DisplayAudioEnabled = await _model.GetEnableAudioStatus();
            }).Wait(3000);
        }

        /// <summary>
        /// The mode is read back from AppliedDataInfo after the base handler runs, so the EQ panel
        /// and banner follow the mode that was applied.
        /// </summary>
        public override async Task AudioModeClick(string obj)
        {
            await base.AudioModeClick(obj);

            EqVisibility = _model.AppliedDataInfo.AudioMode == DisplayAudioMode.Custom ? Visibility.Visible : Visibility.Collapsed;

            UpdateUsbConnectivity();
        }

        /// <summary>
        /// Four entries share one group name; each passes its DisplayAudioMode name as the command
        /// parameter, so Custom sends "Custom".
        /// </summary>
        protected override ObservableCollection<IMenuItem> GetAudioModeCollection()
        {
            var collection = new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    MenuGroupName = "AudioModeGroup",
                    MenuCommand = AudioModeClickCommand,
                    MenuData = DisplayAudioMode.DtsMusic.ToString(),
                    MenuVisibility = true,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryDisplay/AudioModeDTSmusic.png",
                    MenuName = Resources.Text_DtsMusic
                },
                new MenuItem
                {
                    MenuGroupName = "AudioModeGroup",
                    MenuCommand = AudioModeClickCommand,
                    MenuData = DisplayAudioMode.DtsVideo.ToString(),
                    MenuVisibility = true,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryDisplay/AudioModeDTSvideo.png",
                    MenuName=Resources.Text_DtsVideo
                },
                new MenuItem
                {
                    MenuGroupName = "AudioModeGroup",
                    MenuCommand = AudioModeClickCommand,
                    MenuData = DisplayAudioMode.HyperX.ToString(),
                    MenuVisibility = true,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryDisplay/AudioModeHyperXGaming.png",
                    MenuName=Resources.Text_HyperxGaming
                },
                new MenuItem
                {
                    MenuGroupName = "AudioModeGroup",
                    MenuCommand = AudioModeClickCommand,
                    MenuData = DisplayAudioMode.Custom.ToString(),
                    MenuVisibility = true,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryDisplay/AudioModeCustom.png",
                    MenuName=Resources.Text_Custom
                },
            };
            return collection;
        }

        /// <summary>
        /// Tooltips and mask pages are created before Initialize10Bands, because the common buttons
        /// and list handlers look up the masks by name.
        /// </summary>
        private void InitUiControls()
        {
            EqualizerPresetsTooltipVM = new TooltipControlViewModel(Resources.Text_EqualizerPresetsDescription, PopMsgType.Normal, null);
            TenBandEqualizerTooltipVM = new TooltipControlViewModel(Resources.Text_10BandEqualizerDescription, PopMsgType.Normal, null);
            MaskPageCollection = InitializeMaskPages();
        }

        /// <summary>
        /// Builds three masks that are found later by MaskText.MenuData: "DeleteMask", "LeaveMask"
        /// and "SaveCurrentAsMask". A mask is shown by setting its MaskText.MenuVisibility to true,
        /// and each button sends its own label text, which the handlers compare against the same
        /// resources.
        /// </summary>
        private ObservableCollection<MaskPageModel> InitializeMaskPages()
        {
            var collection = new ObservableCollection<MaskPageModel>()
            {
                new MaskPageModel()
                {
                    MaskText =new MenuItem()
                    {
                        MenuName= Resources.Text_ConfirmDelete,
                        MenuStyle = _localResourceDictionary["AudioMaskTextStyle"] as Style,
                        MenuData="DeleteMask"
                    },

                    MaskInputText=new MenuItem()
                    {
                        MenuVisibility=false
                    },

                    ConfirmButtonCollection=new ObservableCollection<IMenuItem>()
                    {
                        new MenuItem()
                        {
                            MenuName=CommonResources.Text_Cancel,
                            MenuStyle= _localResourceDictionary["AudioCommonButtonDarkStyle"] as Style,
                            MenuCommand=OnDeleteMaskButtonClickEvent,
                            MenuData=CommonResources.Text_Cancel,
                            MenuVisibility=true,
                            MenuEnabled=true
                        },

                        new MenuItem()
                        {
                            MenuName=Resources.Test_Continue,
                            MenuStyle= _localResourceDictionary["AudioCommonButtonStyle"] as Style,
                            MenuCommand=OnDeleteMaskButtonClickEvent,
                            MenuData=Resources.Test_Continue,
                            MenuVisibility=true,
                            MenuEnabled=true
                        },
                    },

                    MaskWarningText=new MenuItem()
                    {
                        MenuVisibility=false
                    }
                },

                new MaskPageModel()
                {
                    MaskText =new MenuItem()
                    {
                        MenuName= Resources.Text_ConfirmChange,
                        MenuStyle = _localResourceDictionary["AudioMaskTextStyle"] as Style,
                        MenuData="LeaveMask"
                    },

                    MaskInputText=new MenuItem()
                    {
                        MenuVisibility=false
                    },

                    ConfirmButtonCollection=new ObservableCollection<IMenuItem>()
                    {
                        new MenuItem()
                        {
                            MenuName=CommonResources.Text_Cancel,
                            MenuStyle= _localResourceDictionary["AudioCommonButtonDarkStyle"] as Style,
                            MenuCommand=OnLeaveMaskButtonClickEvent,
                            MenuData=CommonResources.Text_Cancel,
                            MenuVisibility=true,
                            MenuEnabled=true
                        },

                        new MenuItem()
                        {
                            MenuName=Resources.Test_Continue,
                            MenuStyle= _localResourceDictionary["AudioCommonButtonStyle"] as Style,
                            MenuCommand=OnLeaveMaskButtonClickEvent,
                            MenuData=Resources.Test_Continue,
                            MenuVisibility=true,
                            MenuEnabled=true
                        },
                    },

                    MaskWarningText=new MenuItem()
                    {
                        MenuVisibility=false
                    }
                },

                new MaskPageModel()
                {
                    MaskText =new MenuItem()
                    {
                        MenuName= Resources.Text_SaveCurrentPresetAs,
                        MenuStyle = _localResourceDictionary["AudioMaskTextWithInputStyle"] as Style,
                        MenuData="SaveCurrentAsMask",
                        MenuEnabled=true
                    },

                    MaskInputText=new MenuItem()
                    {
                        MenuName="Input new Preset Name Here.",
                        MenuStyle= _localResourceDictionary["AudioMaskInputTextStyle"] as Style,
                        MenuData="SaveCurrentAsMask",
                        MenuVisibility=true,
                    },

                    ConfirmButtonCollection=new ObservableCollection<IMenuItem>()
                    {
                        new MenuItem()
                        {
                            MenuName=CommonResources.Text_Cancel,
                            MenuStyle= _localResourceDictionary["AudioCommonButtonDarkStyle"] as Style,
                            MenuCommand=OnSaveCurrentAsMaskButtonClickEvent,
                            MenuData=CommonResources.Text_Cancel,
                            MenuVisibility=true,
                            MenuEnabled=true
                        },

                        new MenuItem()
                        {
                            MenuName=Resources.Text_Save,
                            MenuStyle= _localResourceDictionary["AudioCommonButtonStyle"] as Style,
                            MenuCommand=OnSaveCurrentAsMaskButtonClickEvent,
                            MenuData=Resources.Text_Save,
                            MenuVisibility=true,
                            MenuEnabled=true
                        },
                    },

                    MaskWarningText=new MenuItem()
                    {
                        MenuName= Resources.Text_PresetNameAlreadyExists,
                        MenuStyle = _localResourceDictionary["AudioMaskWarningStyle"] as Style,
                        MenuVisibility=false
                    }
                },
            };

            return collection;
        }

        /// <summary>
        /// The delete mask always closes; the preset in _selectedOMENDataKey is removed only when
        /// Continue was chosen.
        /// </summary>
        protected void OnDeleteMaskButtonClick(string obj)
        {
            var maskItem = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals("DeleteMask"));
            maskItem.MaskText.MenuVisibility = false;

            if (!obj.Equals(Resources.Test_Continue))
            {
                return;
            }

            DeleteAudioEQPreset();
        }

        /// <summary>
        /// Finishes or undoes the action recorded in _navigateState once the user answers the
        /// "LeaveMask" page.
        /// </summary>
        protected virtual void OnLeaveMaskButtonClick(string obj)
        {
            if (obj.Equals(Resources.Test_Continue))
            {
                switch (_navigateState)
                {
                    case NavigateState.WindowsClosing:
                        Application.Current.MainWindow.Close();
                        break;

                    case NavigateState.ModuleChange:
                        // Unsaved slider values are discarded before the module change resumes,
                        // and the stored callback is then released.
                        OnCommonButtonClick(Resources.Text_DiscardChanges);
                        _moduleNavigateCallBack.ContinueNavigation();
                        _moduleNavigateCallBack = null;
                        break;

                    case NavigateState.SelectionChange:
                        // Discard runs first, then the list index is cleared and set again. The -1
                        // step is flagged so it does not count as a choice, and the flag is
                        // dropped before the real index returns, so that selection is handled as a
                        // clean change.
                        OnCommonButtonClick(Resources.Text_DiscardChanges);
                        var selectItemIndex = AudioPresetList.OMENSelectedIndex;
                        _isCancelListboxSelect = true;
                        AudioPresetList.OMENSelectedIndex = -1;
                        _isCancelListboxSelect = false;
                        AudioPresetList.OMENSelectedIndex = selectItemIndex;
                        break;

                    case NavigateState.EditingData:
                        // SetEditAudioData(false) opens the name editor for _selectedOMENDataKey.
                        SetEditAudioData(false);
                        break;

                    case NavigateState.DuplicateData:
                        SetDuplicateAudioData();
                        break;

                    case NavigateState.DeleteData:
                        // For a delete, Continue on this page leads on to the separate delete
                        // confirmation.
                        MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals("DeleteMask")).MaskText.MenuVisibility = true;
                        break;
                }
            }
            else
            {
                // Cancel on a blocked selection puts the list back on the previous item; the flag
                // makes OnOMENDataItemSelectionChanged ignore that restoring change.
                if (_navigateState == NavigateState.SelectionChange)
                {
                    _isCancelListboxSelect = true;
                    AudioPresetList.OMENSelectedIndex = AudioPresetList.OMENDataCollection.IndexOf(_previousSelectedData);
                }
            }

            // The page closes and the pending state is cleared for every answer and every state.
            var maskItem = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals("LeaveMask"));
            maskItem.MaskText.MenuVisibility = false;
            _navigateState = NavigateState.None;
        }

        /// <summary>
        /// Handles the Save As mask: Save checks the name, then stores a copy of the active preset
        /// with the current slider values under the new name; Cancel only closes the mask.
        /// </summary>
        protected virtual void OnSaveCurrentAsMaskButtonClick(string obj)
        {
            var maskItem = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals("SaveCurrentAsMask"));
            if (obj.Equals(Resources.Text_Save))
            {
                var newName = maskItem.MaskInputText.MenuName;
                // An empty name, or one equal to any existing EQName, keeps the mask open and
                // shows the warning; string.Equals makes the comparison case-sensitive.
                if (string.IsNullOrEmpty(newName) || AudioPresetList.OMENDataCollection.Any(x => (x.DataObject as AudioEQModel).EQName.Equals(newName)))
                {
                    maskItem.MaskWarningText.MenuVisibility = true;
                    return;
                }
                maskItem.MaskText.MenuVisibility = false;

                IOMENDataControlModel chooseData = AudioPresetList.GetOMENDataModelByName(ActiveEQText.MenuName);
                var values = AudioBandsCollection
                    .Select(x => { return (x.AudioSlider as AudioSliderItem).SliderValue; })
                    .ToList().Select(int.Parse).ToList();

                // The new preset is built from the active preset entry, using the MenuData of its
                // second hover item, the slider values and the typed name.
                var OMENData = AudioPresetList.DuplicateOMENData(chooseData.DataHoverCollection[1].MenuData, values, newName);

                _model.SavePresetData(true, (OMENData.DataObject as AudioEQModel));

                _isEQDataChanged = false;
                SetAllCommonbuttonStatus(_isEQDataChanged);
                AudioPresetList.SetEditNameDisable();
            }
            else
            {
                maskItem.MaskText.MenuVisibility = false;
            }
        }

        /// <summary>
        /// Called before leaving the module. With unsaved edits it stores the callback, opens the
        /// "LeaveMask" page and returns true to block; otherwise it returns false and navigation
        /// goes ahead.
        /// </summary>
        public bool IsBlockModuleNavigate(BlockModuleNavigationParameter moduleNavigationParameter)
        {
            if (_isEQDataChanged)
            {
                _moduleNavigateCallBack = moduleNavigationParameter;
                _navigateState = NavigateState.ModuleChange;
                var maskItem = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals("LeaveMask"));
                maskItem.MaskText.MenuVisibility = true;

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Runs off the UI thread: it shows loading, writes DisplayAudioEnabled to the model,
        /// starts or stops the volume peak timer to match, refreshes the buttons, and hides
        /// loading.
        /// </summary>
        private void OnDisplayAudioCheckedCommand(object obj)
        {
            Task.Run(async () =>
            {
                LoadingStyleChange(true);
                await _model.SetEnableAudio(DisplayAudioEnabled);
                EnableVolumePeakTimer(DisplayAudioEnabled);
                ShowCommonButton();
                LoadingStyleChange(false);
            });
        }

        #endregion Constructors

        #region EQ Preset control

        /// <summary>
        /// Created in InitializeEQPresets, so it stays null until the constructor reaches that
        /// step.
        /// </summary>
        public OMENDataListControlViewModel AudioPresetList { get; set; }
        public DelegateCommand<string> FilterEqClickCommand { get; set; }
        public DelegateCommand<string> AddEqClickCommand { get; set; }

        /// <summary>
        /// Builds the preset list: "Factory" entries come from the JSON resource, user entries from
        /// the model, and the list callbacks route clicks back to this view model.
        /// </summary>
        protected virtual void InitializeEQPresets()
        {
            List<AudioEQModel> eqList;
            // The using block disposes the stream only after the whole JSON text has been read.
            using (Stream stream = CommonDataStructureHelper.GetAJsonStreamFromCommonDataStructure(EqJsonFile))
            {
                StreamReader sr = new StreamReader(stream);
                eqList = JsonConvert.DeserializeObject<List<AudioEQModel>>(sr.ReadToEnd());
            }

            AudioPresetList = new OMENDataListControlViewModel(_localResourceDictionary);
            AudioPresetList.OnListItemSelectionChangedEvent = new DelegateCommand<SelectionChangedEventArgs>(OnOMENDataItemSelectionChanged);
            AudioPresetList.OnOMENDataEditClickEvent = new DelegateCommand<string>(OnOMENDataEditClick);
            AudioPresetList.OnOMENDataDeleteClickEvent = new DelegateCommand<string>(OnOMENDataDeleteClick);
            AudioPresetList.OnOMENDataDuplicClickEvent = new DelegateCommand<string>(OnOMENDataDuplicateClick);
            AudioPresetList.OnOMENDataConfigButtonClickEvent = new DelegateCommand<string>(OnListConfigButtonClick);
            AudioPresetList.OnDataItemKeyUpEvent = new DelegateCommand<KeyEventArgs>(OnDataKeyUp);
            AudioPresetList.OnDataItemLostFocusEvent = new DelegateCommand<RoutedEventArgs>(OnDataLostFocus);

            (AudioPresetList.DataListTopButtonCollection.FirstOrDefault(x => x.MenuName.Equals("Factory")) as OMENModeDataItem).ModeDataList
                = GetFactoryOMENDataCollection(eqList);

            // The filter and add commands re-expose the list's own commands; AddEqClickCommand is
            // the OnListConfigButtonClick handler assigned above.
            FilterEqClickCommand = AudioPresetList.OnOMENDataModeClickEvent;
            AddEqClickCommand = AudioPresetList.OnOMENDataConfigButtonClickEvent;

            InitializePresetUserData();
        }

        /// <summary>
        /// Adds a preset copied from the "Default" key, with no values and an empty name, and saves
        /// it with false as the first argument.
        /// </summary>
        private void OnListConfigButtonClick(string obj)
        {
            var OMENData = AudioPresetList.DuplicateOMENData("Default", null, "");
            _model.SavePresetData(false, (OMENData.DataObject as AudioEQModel));
        }

        /// <summary>
        /// On focus loss, a name still in edit mode is committed as if Return were pressed;
        /// otherwise the box text is reset to the stored name.
        /// </summary>
        private void OnDataLostFocus(RoutedEventArgs obj)
        {
            var textBox = obj.Source as TextBox;
            // The preset entry is the DataContext of the text box's parent DockPanel, while the
            // box itself is bound to the name model.
            var editData = (((textBox.Parent as DockPanel)).DataContext as IOMENDataControlModel);
            if (!(textBox.DataContext as OMENDataNameModel).MenuEnabled)
            {
                editData.DataName.MenuName = textBox.Text;
                SetDataItemName(editData, Key.Return);
            }
            else
            {
                textBox.Text = editData.DataName.MenuName;
            }
        }

        /// <summary>
        /// Return commits the typed name and Escape restores the stored one; all other keys are
        /// ignored.
        /// </summary>
        private void OnDataKeyUp(KeyEventArgs obj)
        {
            TextBox textBox = null;
            IOMENDataControlModel editData = null;
            switch (obj.Key)
            {
                case Key.Return:
                    {
                        textBox = obj.Source as TextBox;
                        editData = (((textBox.Parent as DockPanel)).DataContext as IOMENDataControlModel);
                        editData.DataName.MenuName = textBox.Text;

                        SetDataItemName(editData, obj.Key);
                        break;
                    }
                case Key.Escape:
                    {
                        textBox = obj.Source as TextBox;
                        editData = (((textBox.Parent as DockPanel)).DataContext as IOMENDataControlModel);

                        SetDataItemName(editData, obj.Key);
                        break;
                    }
            }
        }

        /// <summary>
        /// Reloads the "User" list from the model and reselects the stored EQDataKey, searching
        /// user presets first and then "Factory" presets. If neither holds the key, the selection
        /// and the sliders stay as they were.
        /// </summary>
        protected void InitializePresetUserData()
        {
            var EQCollection = GetUserEQData();
            var userItem = AudioPresetList.DataListTopButtonCollection.FirstOrDefault(x => x.MenuName.Equals("User")) as OMENModeDataItem;
            userItem.ModeDataList = EQCollection;

            var mode = "All";
            string previousEQKey = _model.GetSelectedEQ();
            var previousEQData = userItem.ModeDataList.FirstOrDefault(x => (x.DataObject as AudioEQModel).EQDataKey.Equals(previousEQKey));
            if (previousEQData != null)
            {
                // A match among user presets switches the list to "User" mode; a match among
                // factory presets keeps "All".
                mode = "User";
            }
            else
            {
                previousEQData = (AudioPresetList.DataListTopButtonCollection.FirstOrDefault(x => x.MenuName.Equals("Factory")) as OMENModeDataItem).ModeDataList.FirstOrDefault(x => (x.DataObject as AudioEQModel).EQDataKey.Equals(previousEQKey));
            }

            if (previousEQData == null)
            {
                return;
            }
            AudioPresetList.OMENSelectedItem = previousEQData;
            AudioPresetList.SetInitialieMode(mode);

            ActiveEQText.MenuName = (previousEQData.DataObject as AudioEQModel).EQName;
            var data = AudioPresetList.OMENSelectedItem.DataObject as AudioEQModel;
            // Applying the values also restarts the debounce timer, so the restored preset is sent
            // to the device.
            SetAudioBandsCollectionValue(data);
        }

        private List<IOMENDataControlModel> GetUserEQData()
        {
            List<AudioEQModel> eqList = _model.GetUserEqData();
            var collection = new List<IOMENDataControlModel>();
            foreach (var item in eqList)
            {
                collection.Add(AudioPresetList.GetOMENDataItem(item));
            }

            return collection;
        }

        /// <summary>
        /// Sets _isEQDataChanged to the opposite of disableEdit and passes disableEdit to the list
        /// along with the key in _selectedOMENDataKey.
        /// </summary>
        protected void SetEditAudioData(bool disableEdit)
        {
            _isEQDataChanged = !disableEdit;
            AudioPresetList.EditOMENData(_selectedOMENDataKey, disableEdit);
        }

        /// <summary>
        /// With no unsaved edits the name editor opens at once. With unsaved edits it asks through
        /// "LeaveMask" first, unless this preset's name is already in edit mode.
        /// </summary>
        private void OnOMENDataEditClick(string obj)
        {
            _selectedOMENDataKey = obj;

            if (_isEQDataChanged)
            {
                // DataHoverCollection[0].MenuData holds the key that the edit button sends.
                var editData = AudioPresetList.OMENDataCollection.FirstOrDefault(x => x.DataHoverCollection[0].MenuData.Equals(obj));
                if (!editData.DataName.MenuEnabled)
                {
                    SetEditAudioData(_isEQDataChanged);
                }
                else
                {
                    _navigateState = NavigateState.EditingData;
                    var maskItem = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals("LeaveMask"));
                    maskItem.MaskText.MenuVisibility = true;
                }
            }
            else
            {
                SetEditAudioData(false);
            }
        }

        /// <summary>
        /// Deletes at once when nothing is unsaved; otherwise it defers to the "LeaveMask" page,
        /// whose Continue opens the delete mask.
        /// </summary>
        private void OnOMENDataDeleteClick(string obj)
        {
            _selectedOMENDataKey = obj;

            if (_isEQDataChanged)
            {
                _navigateState = NavigateState.DeleteData;
                var maskItem = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals("LeaveMask"));
                maskItem.MaskText.MenuVisibility = true;
            }
            else
            {
                DeleteAudioEQPreset();
            }
        }

        /// <summary>
        /// Copies the preset in _selectedOMENDataKey under an empty name, saves the copy with false
        /// as the first argument, and disables the common buttons.
        /// </summary>
        protected void SetDuplicateAudioData()
        {
            var duplicatedData = AudioPresetList.DuplicateOMENData(_selectedOMENDataKey, null, "");
            _model.SavePresetData(false, duplicatedData.DataObject as AudioEQModel);

            SetAllCommonbuttonStatus(false);
        }

        /// <summary>
        /// Follows the same pattern as delete: it duplicates at once, or records DuplicateData and
        /// asks first when edits are unsaved.
        /// </summary>
        private void OnOMENDataDuplicateClick(string obj)
        {
            _selectedOMENDataKey = obj;

            if (_isEQDataChanged)
            {
                _navigateState = NavigateState.DuplicateData;
                var maskItem = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals("LeaveMask"));
                maskItem.MaskText.MenuVisibility = true;
            }
            else
            {
                SetDuplicateAudioData();
            }
        }

        /// <summary>
        /// Applies a newly selected preset, unless edits are unsaved, in which case the choice
        /// waits on the "LeaveMask" page.
        /// </summary>
        protected virtual void OnOMENDataItemSelectionChanged(SelectionChangedEventArgs obj)
        {
            // A deselection, such as the -1 index set in OnLeaveMaskButtonClick, carries no added
            // item and is ignored.
            if (obj.AddedItems.Count == 0)
            {
                obj.Handled = true;
                return;
            }

            // Consumes the one-shot flag that is set while the selection is being restored in
            // code.
            if (_isCancelListboxSelect)
            {
                obj.Handled = true;
                _isCancelListboxSelect = false;
                return;
            }

            var selectedData = obj.AddedItems[0] as OMENDataControlModel;
            // The first selection has no removed item, so it is always applied, even with pending
            // edits. Otherwise the list has already moved to the new item, and Continue or Cancel
            // decides later whether it stays there.
            if (_isEQDataChanged && obj.RemovedItems.Count > 0)
            {
                _previousSelectedData = obj.RemovedItems[0] as OMENDataControlModel;
                var maskItem = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals("LeaveMask"));
                maskItem.MaskText.MenuVisibility = true;
                _navigateState = NavigateState.SelectionChange;
                obj.Handled = true;
            }
            else
            {
                SetAudioBandsCollectionValue(selectedData.DataObject as AudioEQModel);

                _isEQDataChanged = false;
                SetAllCommonbuttonStatus(_isEQDataChanged);

                // Storing the key lets InitializePresetUserData reselect this preset next time.
                _model.SaveSelectedEQKey((selectedData.DataObject as AudioEQModel).EQDataKey);
            }
        }

        /// <summary>
        /// Only JSON entries with HPDemand set become list items and the rest are skipped, so an
        /// empty list, or one where no entry has it set, gives an empty "Factory" list.
        /// </summary>
        private List<IOMENDataControlModel> GetFactoryOMENDataCollection(List<AudioEQModel> eqList)
        {
            var collection = new List<IOMENDataControlModel>();
            foreach (var item in eqList)
            {
                if (item.HPDemand)
                {
                    collection.Add(AudioPresetList.GetOMENDataItem(item.EQName, item, true));
                }
            }

            return collection;
        }

        /// <summary>
        /// Builds a title with an info button and a tooltip. The tip is hidden only when tipInfo is
        /// empty and titleEnum is None, as with band slider labels; if either one is present, the
        /// tip is shown.
        /// </summary>
        protected TextBlockTipModel GetTextBlockTipModel(string titleText, string tipInfo, TitleString titleEnum, Style textStyle)
        {
            bool isTipVisibility = true;

            if (string.IsNullOrEmpty(tipInfo) && titleEnum == Enums.TitleString.None)
            {
                isTipVisibility = false;
            }

            return new TextBlockTipModel
            {
                TitleText = new MenuItem { MenuName = titleText, MenuStyle = textStyle },
                TipItem = new TipModel
                {
                    TipViewItemVisibility = isTipVisibility,
                    TipButton = new MenuItem { MenuName = "i", MenuStyle = _localResourceDictionary["AudioInfoButton"] as Style, MenuData = titleEnum.ToString() },
                    TipInfo = new MenuItem
                    {
                        MenuName = tipInfo,
                        MenuStyle = _localResourceDictionary["AudioToolTipStyle"] as Style,
                        MenuData = titleEnum.ToString(),
                        MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/tooltip-close.png"
                    }
                },
                TooltipVM = new TooltipControlViewModel(tipInfo, PopMsgType.Normal, null)
            };
        }

        /// <summary>
        /// Ends name editing for a preset and either commits or reverts the typed name; it always
        /// clears _isEQDataChanged first.
        /// </summary>
        protected virtual void SetDataItemName(IOMENDataControlModel editData, Key inputKey)
        {
            var jsonData = editData.DataObject as AudioEQModel;

            _isEQDataChanged = false;
            editData.DataName.MenuEnabled = true;
            switch (inputKey)
            {
                case Key.Return:
                    {
                        // An empty name, or any name already in use, including the preset's own
                        // unchanged name, reverts to the stored EQName and saves nothing.
                        if (string.IsNullOrEmpty(editData.DataName.MenuName) || AudioPresetList.OMENDataCollection.Any(x => (x.DataObject as AudioEQModel).EQName.Equals(editData.DataName.MenuName)))
                        {
                            editData.DataName.MenuName = jsonData.EQName;
                            return;
                        }

                        // If the renamed preset is the active one, the header follows the new
                        // name, so later Save and Discard lookups by ActiveEQText still find it.
                        // Example: renaming the active "Rock" to "Rock 2" updates the header and
                        // saves with true.
                        var isActioningEQ = jsonData.EQName.Equals(ActiveEQText.MenuName);
                        if (isActioningEQ)
                        {
                            ActiveEQText.MenuName = editData.DataName.MenuName;
                        }
                        jsonData.EQName = editData.DataName.MenuName;
                        _model.SavePresetData(isActioningEQ, jsonData);
                        break;
                    }
                case Key.Escape:
                    {
                        editData.DataName.MenuName = jsonData.EQName;
                        break;
                    }
            }
        }

        /// <summary>
        /// Removes the preset in _selectedOMENDataKey from the list, passes the key and the result
        /// of DeleteOMENData to the model, then loads the preset that is now selected onto the
        /// sliders.
        /// </summary>
        private void DeleteAudioEQPreset()
        {
            var wasDataRemoved = AudioPresetList.DeleteOMENData(_selectedOMENDataKey);
            _model.DeletePresetData(_selectedOMENDataKey, wasDataRemoved);
            var audioEQItem = AudioPresetList.OMENSelectedItem.DataObject as AudioEQModel;
            SetAudioBandsCollectionValue(audioEQItem);

            // The common buttons and the dirty flag are reset only when DeleteOMENData returned
            // "Default"; any other result leaves them unchanged.
            if (!wasDataRemoved.Equals("Default"))
            {
                return;
            }

            _isEQDataChanged = false;
            ButtonDiscardChange.MenuEnabled = false;
            SetAllCommonbuttonStatus(_isEQDataChanged);
        }

        #endregion EQ Preset control
    }
}
