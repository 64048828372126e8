/*
 * View model for an accessory monitor's audio page. It shows a group of audio-mode choices, a
 * volume slider with a read-only peak meter, and a reset-to-default button, and keeps them in step
 * with the monitor through _model. Navigation, device and profile events read the configuration
 * with GetAudioConfiguration and store it in _model.AppliedDataInfo. They then push it into the
 * controls with RefreshSetting and update the reset button with ShowCommonButton. User actions go
 * the other way: mode clicks and slider releases update AppliedDataInfo, save it to the profile
 * and send the value to the monitor. A 100 ms DispatcherTimer polls the master volume peak while
 * the page is shown; most handlers first call CheckIsOSDOpen and return early, putting the
 * controls back to the applied values where the user had already moved them.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using IXVEVO.Omen.AccessoryMonitorAudioModule.Models;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.MessageHook.Enums;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism;
using Prism.Commands;
using Prism.Regions;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.ViewModels
{
    /// <summary>
    /// base viewmodel for app bar > accessory monitor audio 
    /// </summary>
    public class BaseMainViewModel : AccessoryMonitorBaseViewModel, INavigationAware, IActiveAware
    {
        #region dataSource

        /// <summary>
        /// Starts as true. When false, ShowCommonButton keeps the reset button disabled and
        /// DoRetryNavigatedTo leaves the peak timer stopped.
        /// </summary>
        private bool _displayAudioEnabled = true;

        public bool DisplayAudioEnabled
        {
            get => _displayAudioEnabled;
            set => SetProperty(ref _displayAudioEnabled, value);
        }

        private CommonActionButtonViewModel _commonButtonDataContext;

        /// <summary>
        /// Computed from _model on each read rather than stored in a field.
        /// </summary>
        public bool AudioModeVisibility => _model.SupportAudioMode;
        private ObservableCollection<IMenuItem> _audioModeCollection;
        private AudioSliderControl _volumeControl;

        public AudioSliderControl VolumeControl
        {
            get => _volumeControl;
            set => SetProperty(ref _volumeControl, value);
        }
        public ObservableCollection<IMenuItem> AudioModeCollection
        {
            get => _audioModeCollection;
            set => SetProperty(ref _audioModeCollection, value);
        }

        /// <summary>
        /// Created on first read with CommonButtonClick as its click handler. Later reads return
        /// the same instance, so the ResetButton state set by ShowCommonButton carries over.
        /// </summary>
        public CommonActionButtonViewModel CommonButtonDataContext
        {
            get
            {
                if (_commonButtonDataContext == null)
                {
                    _commonButtonDataContext = new CommonActionButtonViewModel(CommonButtonClick, true);
                }

                return _commonButtonDataContext;
            }
        }

        #endregion dataSource

        #region CommandAction

        private DelegateCommand<string> _audioModeClickCommand;

        /// <summary>
        /// Built on first use and cached. All three items from GetAudioModeCollection share this
        /// command and pass their MenuData string (a DisplayAudioMode name) as the parameter.
        /// </summary>
        public DelegateCommand<string> AudioModeClickCommand => _audioModeClickCommand ?? (_audioModeClickCommand = new DelegateCommand<string>(async x =>
        {
            await AudioModeClick(x);
        }));


        private DelegateCommand<object> _volumeSliderMouseUpEvent;

        /// <summary>
        /// Wired to the volume slider's SliderMouseUp in GetVolumeSliderControl, so a volume is
        /// applied when the mouse is released rather than on every value change during a drag.
        /// </summary>
        protected DelegateCommand<object> VolumeSliderMouseUpEvent =>
            _volumeSliderMouseUpEvent ?? (_volumeSliderMouseUpEvent = new DelegateCommand<object>(async x =>
            {
                await VolumeSliderMouseUp(x);
            }));


        private DelegateCommand<KeyEventArgs> _keyInputCommand;
        /// <summary>
        /// Bound as the slider's SliderKeyInputCommand. SliderKeyInput marks each key event it
        /// receives as handled.
        /// </summary>
        public DelegateCommand<KeyEventArgs> KeyInputCommand => _keyInputCommand ?? (_keyInputCommand = new DelegateCommand<KeyEventArgs>(SliderKeyInput));
    

        #endregion
        
        #region SliderControl

        /// <summary>
        /// Created once in Initialize. It ticks on the UI dispatcher and is started and stopped
        /// here only through EnableVolumePeakTimer.
        /// </summary>
        private DispatcherTimer _volumePeakTimer;
        private TooltipControlViewModel _volumeControlTooltipVM;

        public TooltipControlViewModel VolumeControlTooltipVM
        {
            get { return _volumeControlTooltipVM; }
            set { SetProperty(ref _volumeControlTooltipVM, value); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initialize is virtual and is called from this constructor, so a derived override runs
        /// before the derived class's own constructor body.
        /// </summary>
        public BaseMainViewModel()
        {
            Initialize();
        }

        #endregion

        #region initialize/ReflashScreen

        //initialize view display element
        public virtual void Initialize()
        {
            // Building these controls creates AudioModeClickCommand, VolumeSliderMouseUpEvent and
            // KeyInputCommand on first access, so the menu items and slider receive ready command
            // instances.
            AudioModeCollection = GetAudioModeCollection();
            // The first path becomes the slider's bottom button image and the second its left
            // image, following GetVolumeSliderControl's parameter order.
            VolumeControl = GetVolumeSliderControl(
                @"/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryDisplay/icon_headphone@3x.png",
                @"/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryDisplay/img_bar@3x.png");
            VolumeControlTooltipVM = new TooltipControlViewModel(Resources.Text_VolumeControlDescription, PopMsgType.Left);

            // init audio peak meter 
            if (_volumePeakTimer == null)
            {
                // The null check stops a repeated Initialize call from creating a second timer and
                // attaching UpdateVolumePeakBar again.
                _volumePeakTimer = new DispatcherTimer();
                _volumePeakTimer.Tick += UpdateVolumePeakBar;
                _volumePeakTimer.Interval = TimeSpan.FromMilliseconds(100);
            }
        }

        //CommonButtonAction
        #region ButtonEvent

        private async Task CommonButtonClick(object obj)
        {
            // obj carries the action name as text, and Enum.Parse throws if it is not a
            // CommonButtonAction name. Only ResetToDefault does work. Any other action leaves
            // customGAEvent empty, and that empty value still reaches SendCustomGAEvent.
            this.LogInfo($"[AUDIO] CommonButtonClick: {obj.ToString()}");

            string customGAEvent = string.Empty;
            var action = (CommonButtonAction)Enum.Parse(typeof(CommonButtonAction), obj.ToString());
            switch (action)
            {
                case CommonButtonAction.ResetToDefault:
                    // If the OSD is open, nothing changes and no GA event is sent.
                    if (CheckIsOSDOpen(null, OSDOpenWarningType.SNormal)) { return; };

                    LoadingStyleChange(true);
                    // Reset restores every default except the volume. The current level is saved,
                    // the defaults are cloned into AppliedDataInfo, and the saved level is written
                    // back. For example, at volume 35 with defaults holding volume 80, the result
                    // is the default mode at volume 35. Cloning keeps later edits to
                    // AppliedDataInfo from changing DefaultAudioData.
                    var volume = (int)_model.AppliedDataInfo.VolumeLevel;
                    _model.AppliedDataInfo = _model.DefaultAudioData.Clone() as AudioDataInfo;
                    _model.AppliedDataInfo.VolumeLevel = volume;

                    // The new settings are sent to the monitor and awaited before the profile is
                    // saved and the view is refreshed.
                    var result = _model.SetAudioConfiguration(_model.AppliedDataInfo);

                    await result;

                    // Passing true makes SaveDataToProfile call ShowCommonButton, which works out
                    // again whether the reset button stays enabled.
                    SaveDataToProfile(true);
                    customGAEvent = GaConstants.ActionResetToDefaultClicked;

                    RefreshSetting(_model.AppliedDataInfo);
                    LoadingStyleChange(false);
                    break;
                default:
                    break;
            }

            // send ga event
            SendCustomGAEvent(customGAEvent);
        }
        #endregion
        

        //refresh view setting: 1. audio mode 2. volume level
        protected virtual void RefreshSetting(AudioDataInfo dataInfo)
        {
            // Each item's MenuData holds a DisplayAudioMode name, so parsing it back finds the
            // item that matches dataInfo.AudioMode and checks it. The slider text is then set from
            // the numeric volume, for example 35 becomes "35".
            foreach (var  item in AudioModeCollection)
            {
                if ((DisplayAudioMode)Enum.Parse(typeof(DisplayAudioMode), item.MenuData) == dataInfo.AudioMode)
                {
                    item.MenuChecked = true;
                }
            }

            ((AudioSliderItem)VolumeControl.AudioSlider).SliderValue = dataInfo.VolumeLevel.ToString();
        }

        //display common bottom button setting
        protected void ShowCommonButton()
        {
            if (DisplayAudioEnabled)
            {
                // The reset button is enabled only when AudioDataInfo.Equals reports that the
                // applied settings differ from the defaults.
                var enable = !_model.AppliedDataInfo.Equals(_model.DefaultAudioData);
                CommonButtonDataContext.ResetButton.MenuEnabled = enable;
            }
            else
            {
                // With display audio disabled, the button stays off whatever the data holds.
                CommonButtonDataContext.ResetButton.MenuEnabled = false;
            }
        }
        

        #endregion
        
        #region LifeCycle

        /// <summary>
        /// device changed state by USB event
        /// </summary>
        /// <param name="obj"></param>
        protected override async void DeviceChanged(DeviceChangeEventObject obj)
        {
            this.LogInfo($"----------[AUDIO] DeviceChanged----------");
            // Events for non-display devices, or for an accessory type of _displayProduct that is
            // not attached, are dropped before the base handler runs.
            if (obj.Type != DeviceType.Display || !DeviceModel.Instance.IsAccessoryAttached(DisplayProductConvertAccessoryType(_displayProduct)))
            {
                this.LogInfo("Not a display device or not found attached");
                return;
            }
            base.DeviceChanged(obj);
            // Only the active page reads the configuration again at once. An inactive page reads
            // it through DoRetryNavigatedTo the next time it is shown.
            if (IsActive)
            {
                #region check need refresh setting

                _model.AppliedDataInfo = await _model.GetAudioConfiguration();
                RefreshSetting(_model.AppliedDataInfo);
                #endregion
            }
        }

        protected override void OnProfileChanged()
        {
            this.LogInfo("----------[AUDIO] OnProfileChanged----------");
            if (IsActive && _model.ProfileSupport)
            {
                // Queues the loading-style change on the application's UI dispatcher without
                // waiting. This happens only while the page is active and the model supports
                // profiles.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    LoadingStyleChange(true);
                }));
            }
        }

        protected override void OnProfileChangedFinish()
        {
            this.LogInfo("----------[AUDIO] OnProfileChangedFinish----------");

            if (IsActive && _model.ProfileSupport)
            {
                // The async lambda runs on the UI dispatcher. BeginInvoke only queues it, and the
                // work after its first await finishes later.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                {
                    #region device status
                    // For a duplicated product, the selection goes back to index 0, applied-to-all
                    // is cleared and the device combo box is rebuilt. DeviceSelectionVisible is
                    // false while DeviceSelectionComboBox is replaced, so any selection change
                    // raised during the rebuild is ignored by DeviceSelectionChanged.
                    if (AccessoryDisplayHelper.Instance.IsDeviceDuplicate(_displayProduct))
                    {
                        _deviceIndex = 0;
                        _isAppliedToAll = false;
                        _model.SetDisplayIndex(_deviceIndex);
                        DeviceSelectionVisible = false;
                        DeviceSelectionComboBox = GetDisplaySelectionComboBox();
                        DeviceSelectionVisible = true;
                        _model.DeviceNotification();
                    }
                    #endregion

                    _model.AppliedDataInfo = await _model.GetAudioConfiguration();
                    RefreshSetting(_model.AppliedDataInfo);
                    ShowCommonButton();
                }));
            }
        }

        /// <summary>
        /// device selection changed
        /// </summary>
        /// <param name="obj"></param>
        protected override async void DeviceSelectionChanged(ComboBoxMenuItem obj)
        {
            this.LogInfo($"----------[AUDIO] DeviceSelectionChanged----------");
            // Returns early while the device combo box is hidden, for example during the rebuild
            // in OnProfileChangedFinish.
            if (!DeviceSelectionVisible)
            {
                return;
            }
            base.DeviceSelectionChanged(obj);
            await DoRetryDeviceSelectionChanged(obj);
        }

        public override async Task DoRetryDeviceSelectionChanged(ComboBoxMenuItem obj)
        {
            this.LogInfo($"----------[AUDIO] DoRetryDeviceSelectionChanged----------");

            // Checks DeviceSelectionVisible again because this public method can be called
            // directly, not only from DeviceSelectionChanged.
            if (!DeviceSelectionVisible || CheckIsOSDOpen(null, OSDOpenWarningType.DeviceSelection))
            {
                return;
            }
            LoadingStyleChange(true);
            try
            {
                // The firmware check runs only when the model asks for it. Its result decides
                // whether the update confirmation dialog is shown.
                if (_model.NeedCheckFWUpdateAvailable)
                {
                    FWUpdateConfirmDialogVM.IsShowConfirmDialog = _model.CheckFWUpdateAvailable();
                }
                _model.AppliedDataInfo = await _model.GetAudioConfiguration();
                RefreshSetting(_model.AppliedDataInfo);
                ShowCommonButton();
            }
            finally
            {
                // The loading state is cleared even when an awaited call throws.
                LoadingStyleChange(false);
            }
        }

        /// <summary>
        /// navigated to
        /// </summary>
        /// <param name="navigationContext"></param>
        public override async void OnNavigatedTo(NavigationContext navigationContext)
        {
            this.LogInfo($"----------[AUDIO] OnNavigatedTo----------");
            // When the selected display has no serial number, nothing is loaded and no track-view
            // event is sent.
            if (!_model.CheckSerialNumberExist())
            {
                this.LogInfo($"{_displayProduct} {_deviceIndex} SerialNumber is empty.");
                return;
            }

            await DoRetryNavigatedTo();
            // Sent after DoRetryNavigatedTo finishes, including when it returned early because the
            // OSD was open.
            SendTrackViewEvent(GaConstants.AccessoryMonitorAudioModuleNameView);
        }

        public override async Task DoRetryNavigatedTo()
        {
            this.LogInfo($"----------[AUDIO] DoRetryNavigatedTo----------");
            //OSD disabled or open
            if (CheckIsOSDOpen(null, OSDOpenWarningType.Navigate))
            {
                return;
            }

            // The loading style is set after the OSD check, so an early return leaves the loading
            // state unchanged.
            LoadingStyleChange(true);

            //check fw status
            if (_model.NeedCheckFWUpdateAvailable)
            {
                FWUpdateConfirmDialogVM.IsShowConfirmDialog = _model.CheckFWUpdateAvailable();
            }

            #region initialize parameter

            // Steps run in this order: read the configuration, refresh the controls, update the
            // reset button, call the base navigation with a null context, then start the peak
            // timer only when DisplayAudioEnabled is true.
            _model.AppliedDataInfo = await _model.GetAudioConfiguration();

            RefreshSetting(_model.AppliedDataInfo);
            ShowCommonButton();
            base.OnNavigatedTo(null);
            EnableVolumePeakTimer(DisplayAudioEnabled);
            LoadingStyleChange(false);

            #endregion
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            this.LogInfo($"----------[AUDIO] OnNavigatedFrom----------");
            // Stops peak polling before the base handling, so the meter does not keep querying the
            // model while the page is away.
            EnableVolumePeakTimer(false);
            base.OnNavigatedFrom(navigationContext);
        }
        #endregion

        #region DataInitializer

        //AudioModeCollection
        protected virtual ObservableCollection<IMenuItem> GetAudioModeCollection()
        {
            // Creates three items, Voice, Music and Video, all in "AudioModeGroup" and sharing one
            // command. MenuData is the enum name, which AudioModeClick and RefreshSetting parse
            // back, so these strings must match DisplayAudioMode members. Styles come from
            // application resources, and the `as` cast yields null if a key is absent.
            return new ObservableCollection<IMenuItem>()
            {
                new MenuItem()
                {
                    MenuGroupName = "AudioModeGroup",
                    MenuCommand = AudioModeClickCommand,
                    MenuData = DisplayAudioMode.Voice.ToString(),
                    MenuVisibility = true,
                    MenuStyle =Application.Current.Resources["IconMicrophonePath"] as Style,
                    MenuName = Resources.Text_Voice
                },
                new MenuItem()
                {
                    MenuGroupName = "AudioModeGroup",
                    MenuCommand = AudioModeClickCommand,
                    MenuData = DisplayAudioMode.Music.ToString(),
                    MenuVisibility = true,
                    MenuStyle =Application.Current.Resources["IconMusicPath"] as Style,
                    MenuName = Resources.Text_Music
                },
                new MenuItem()
                {
                    MenuGroupName = "AudioModeGroup",
                    MenuCommand = AudioModeClickCommand,
                    MenuData = DisplayAudioMode.Video.ToString(),
                    MenuVisibility = true,
                    MenuStyle =Application.Current.Resources["IconVideoPath"] as Style,
                    MenuName = Resources.Text_Video
                }
            };
        }

        //VolumeSliderControl
        protected virtual AudioSliderControl GetVolumeSliderControl(string audioBottomImage, string audioLeftImage)
        {
            // Both sliders run from 0 to 100 and store values as strings. The volume slider shows
            // "80" until RefreshSetting writes the applied level. The bottom button is disabled
            // and only shows the image. The read-only peak bar starts at "0" and is updated by
            // UpdateVolumePeakBar.
            return new AudioSliderControl()
            {
                SliderLeftImage = audioLeftImage,
                AudioSlider = new AudioSliderItem()
                {
                    MenuStyle =Application.Current.Resources["CommonCustomAudioSlider"] as Style,
                    MaxValue = 100.ToString(),
                    MinValue = 0.ToString(),
                    SliderMouseUp = VolumeSliderMouseUpEvent,
                    SliderKeyInputCommand = KeyInputCommand,
                    SliderValue = "80",
                    MenuEnabled = true
                },
                SliderBottomButton = new MenuItem
                {
                    MenuStyle =Application.Current.Resources["CommonAudioSliderBottomButtonStyle"] as Style,
                    MenuImage = audioBottomImage,
                    MenuVisibility = true,
                    MenuEnabled = false
                },
                AudioPeakMeterBar = new AudioSliderItem()
                {
                    MenuStyle =Application.Current.Resources["CommonAudioCustomReadOnlyAudioSlider"] as Style,
                    MaxValue = 100.ToString(),
                    MinValue = 0.ToString(),
                    SliderValue = "0",
                    MenuVisibility = true
                }
            };
        }

        #endregion

        #region CommonMethod
        
        /// <summary>
        /// Audio Mode Select Handler 
        /// </summary>
        /// <param name="obj"></param>
        public virtual async Task AudioModeClick(string obj)
        {
            // With the OSD open, the click is undone by checking again the item that matches the
            // applied mode, and nothing is sent.
            if (CheckIsOSDOpen(null, OSDOpenWarningType.SNormal))
            {
                foreach (var item in AudioModeCollection)
                {
                    if ((DisplayAudioMode)Enum.Parse(typeof(DisplayAudioMode), item.MenuData) == _model.AppliedDataInfo.AudioMode)
                    {
                        item.MenuChecked = true;
                    }
                }
                return;
            }

            #region check and set parameter

            var selectedMode = (DisplayAudioMode)Enum.Parse(typeof(DisplayAudioMode), obj.ToString());
            // The profile is saved, and the reset button updated, only when the mode actually
            // changes. The mode is sent to the monitor on every click.
            if (selectedMode != _model.AppliedDataInfo.AudioMode)
            {
                _model.AppliedDataInfo.AudioMode = selectedMode;
                SaveDataToProfile(true);
            }

            await _model.SetAudioModeToMonitor(selectedMode);
            #endregion
        }

        public virtual async Task VolumeSliderMouseUp(object obj)
        {
            // With the OSD open, the slider snaps back to the applied volume and nothing is sent.
            if (CheckIsOSDOpen(null, OSDOpenWarningType.SNormal))
            {
                ((AudioSliderItem)VolumeControl.AudioSlider).SliderValue = _model.AppliedDataInfo.VolumeLevel.ToString();
                return;
            }

            #region check and set parameter
            int volume = -1;
            // Text that does not parse maps to -1 and returns without sending anything. For
            // example, "42" sends 42, while "" returns.
            if (!int.TryParse(((AudioSliderItem)VolumeControl.AudioSlider).SliderValue, out volume))
            {
                volume = -1;
            }
            if (volume < 0)
            {
                return;
            }

            // The profile is saved only on a real change, and false is passed so the reset button
            // is not worked out again. The volume is sent to the monitor on every release.
            if (volume != _model.AppliedDataInfo.VolumeLevel)
            {
                _model.AppliedDataInfo.VolumeLevel = volume;
                SaveDataToProfile(refreshCommonButton: false);
            }

            await _model.SetVolumeToMonitor(volume);
            #endregion
        }

        /// <summary>
        /// Enable or Disable Volume Peak Timer
        /// </summary>
        /// <param name="enable"></param>
        public void EnableVolumePeakTimer(bool enable)
        {
            // The null-conditional calls make this do nothing if Initialize has not created the
            // timer.
            if (enable)
            {
                _volumePeakTimer?.Start();
            }
            else
            {
                _volumePeakTimer?.Stop();
            }
        }

        /// <summary>
        /// update volume peak bar  
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdateVolumePeakBar(object sender, EventArgs e)
        {
            // Relies on AudioPeakMeterBar being the AudioSliderItem built in
            // GetVolumeSliderControl. On each tick it writes the model's master volume peak as
            // text.
            var audioPeakSlider = (AudioSliderItem)VolumeControl.AudioPeakMeterBar;
            audioPeakSlider.SliderValue = _model.GetDefaultMasterVolumePeak().ToString();
        }

        private void SaveDataToProfile(bool refreshCommonButton, bool showProfilePublish = false)
        {
            // Stores the whole AppliedDataInfo under "Audio" and "AudioInfo".
            // ProfileSettingsSavedEvent is published only when the caller passes
            // showProfilePublish as true and profiles are supported.
            _model.SaveProfileData(_model, "Audio", "AudioInfo", _model.AppliedDataInfo, true);

            if (showProfilePublish && _model.ProfileSupport)
            {
                OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
            }
            if (refreshCommonButton)
            {
                ShowCommonButton();
            }
        }

        private void SliderKeyInput(KeyEventArgs e)
        {
            // Marks each key event routed here as handled.
            e.Handled = true;
        }
        #endregion
    }
}
