/*
 * Drives a headset audio-lab screen by keeping its volume sliders, mute buttons, peak meters,
 * ten-band equalizer, surround switch and EQ preset list in step with the headset driver and the
 * Windows audio endpoints. The constructor stores the headset identity, builds the slider models
 * and loads factory and user presets. SetDriverInitialize then retries the driver and HID setup,
 * registers driver callbacks, starts a named pipe and hooks device-change, window-closing and
 * profile events. The model's DriverValue status is shared by GUI edits, driver callbacks, pipe
 * messages and profile reloads. It decides whether a slider change is sent to the device or only
 * shown, so values read from the driver are not written back to it.
 */
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Enums;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Interfaces;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Structures;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Linq;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;
using IXVEVO.Omen.Core.UI.Common;
using System.Threading;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CallBacks;
using System.Windows.Controls;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.AudioControlLib.CallBacks;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.AudioControlLib.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Consts;
using System.Windows.Input;
using IXVEVO.Omen.Core.Analytics;
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using System.Windows.Threading;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Core.Model.DataStructure;
using System.IO;
using Newtonsoft.Json;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.AudioDevice.Structs;
using System.Windows.Controls.Primitives;
using IXVEVO.Omen.Core.Model.Device;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.AccessoryMonitorAudioModule.Enums;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.ViewModels
{
    /// <summary>
    /// View model for one headset's audio lab, built on BaseAudioLabViewModel, which supplies the
    /// preset list, mask pages, common buttons and _audioLabModel used throughout.
    /// </summary>
    public class AccessoryHeadsetAudioLabControlViewModel : BaseAudioLabViewModel
    {
        #region PropertyChange
        /// <summary>
        /// Milliseconds the UI thread sleeps after a driver or profile refresh before DriverValue
        /// returns to Default.
        /// </summary>
        protected const int CALLBACK_WAIT = 20;
        /// <summary>
        /// Which Windows audio directions InitializeWinAudioControl attaches to; set in
        /// SetHeadsetHIDInfo before anything reads it.
        /// </summary>
        protected AudioDataFlow _audioDataFlow;
        /// <summary>
        /// Created in SetDriverInitialize; receives the profile-change start and end commands
        /// handled in OnPipeReceiveClient.
        /// </summary>
        private PipeServerV2 _pipeServer;
        private bool _warningViewVisibility;
        /// <summary>
        /// Shows the wireless warning view; WirelessStatusChange sets it on the UI thread.
        /// </summary>
        public bool WarningViewVisibility
        {
            get
            {
                return _warningViewVisibility;
            }

            set
            {
                SetProperty(ref _warningViewVisibility, value);
            }
        }

        /// <summary>
        /// Localized text for the lost-dongle warning; virtual so a derived view model can return
        /// other text.
        /// </summary>
        public virtual string WirelessLostConnectionText { get { return Core.UI.Common.Properties.Resources.Accessory_HeadsetDongleLostConnection; } }

        #endregion END PropertyChange
        /// <summary>
        /// Created on first access for this headset's accessory type, with WirelessStatus reports
        /// sent to WirelessStatusChange; the 30 is passed through unchanged.
        /// </summary>
        protected AccessoryAutoReportHelper InfoHelper
        {
            get
            {
                if (_infoHelper == null)
                {
                    _infoHelper = new AccessoryAutoReportHelper(GetHeadsetType(), new Dictionary<ReportType, ReceiveMsg>() { { ReportType.WirelessStatus, WirelessStatusChange } }, 30);
                }
                return _infoHelper;
            }
        }

        private AccessoryAutoReportHelper _infoHelper;

        private DelegateCommand<string> _onAudioLevelButtonClickEvent;

        /// <summary>
        /// Created on first access and shared by the bottom mute button of every level slider,
        /// which passes its own menu name as the parameter.
        /// </summary>
        private DelegateCommand<string> OnAudioLevelButtonClickEvent
        {
            get
            {
                if (_onAudioLevelButtonClickEvent == null)
                {
                    _onAudioLevelButtonClickEvent = new DelegateCommand<string>(OnAudioLevelButtonClick);
                }

                return _onAudioLevelButtonClickEvent;
            }
        }

        /// <summary>
        /// Toggles the mute button for a named level and returns its model. "Speaker" and the
        /// localized headphone name both select HeadPhone; any other name is looked up in
        /// AudioLevelCollection by title. The icon and the slider's enabled state come from
        /// MenuChecked before it is flipped. Example: unchecked (unmuted) gives the mute icon and a
        /// disabled slider, then MenuChecked becomes true, so after the call true means muted. A
        /// name other than headphone, mic or sidetone leaves the icon path empty.
        /// </summary>
        protected AudioSliderModel GetAudioLevelButtonStatus(string audioName)
        {
            AudioSliderModel audioModel = null;
            string iconPath = string.Empty;
            if (audioName.Equals(Properties.Resources.Text_Headphone) || audioName.Equals("Speaker"))
            {
                audioModel = HeadPhone;
                if (audioModel.SliderBottomButton.MenuChecked)
                {
                    iconPath = "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/icon_headphone@3x.png";
                }
                else
                {
                    iconPath = "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/icon_headphone_mute@3x.png";
                }
            }
            else
            {
                audioModel = AudioLevelCollection.FirstOrDefault(x => x.SliderTopText.TitleText.MenuName.Equals(audioName));
                if (audioName.Equals(Properties.Resources.Text_Mic))
                {
                    if (audioModel.SliderBottomButton.MenuChecked)
                    {
                        iconPath = "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/icon_mic@3x.png";
                    }
                    else
                    {
                        iconPath = "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/icon_mic_mute@3x.png";
                    }
                }
                else if (audioName.Equals(Properties.Resources.Text_Sidetone))
                {
                    if (audioModel.SliderBottomButton.MenuChecked)
                    {
                        iconPath = "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/icon_sidetone@3x.png";
                    }
                    else
                    {
                        iconPath = "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/icon_sidetone_mute@3x.png";
                    }
                }
            }

            audioModel.SliderBottomButton.MenuImage = iconPath;
            audioModel.AudioSlider.MenuEnabled = audioModel.SliderBottomButton.MenuChecked;
            audioModel.SliderBottomButton.MenuChecked = !audioModel.SliderBottomButton.MenuChecked;

            return audioModel;
        }

        /// <summary>
        /// Sends the flipped MenuChecked value, where true now means muted, to the device as that
        /// level's mute state.
        /// </summary>
        virtual protected void OnAudioLevelButtonClick(string obj)
        {
            var audioModel = GetAudioLevelButtonStatus(obj);
            _audioLabModel.SetAudioLevelMuteControl(obj, audioModel.SliderBottomButton.MenuChecked);
        }

        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> _onEQValueChangedkEvent;
        /// <summary>
        /// Created on first access and attached to every EQ band slider by
        /// GetAudioBandSliderControl.
        /// </summary>
        private DelegateCommand<RoutedPropertyChangedEventArgs<double>> OnEQValueChangedkEvent
        {
            get
            {
                if (_onEQValueChangedkEvent == null)
                {
                    _onEQValueChangedkEvent = new DelegateCommand<RoutedPropertyChangedEventArgs<double>>(OnEQValueChanged);
                }

                return _onEQValueChangedkEvent;
            }
        }

        /// <summary>
        /// Guards re-entry into the sidetone mute read in GetAudioLevelMute.
        /// </summary>
        bool isProcessSideTone = false;
        /// <summary>
        /// Runs for each EQ band slider change. It marks the EQ as edited and enables either only
        /// the discard and first common buttons (active preset is a factory one) or all common
        /// buttons. Then it writes the band to the device unless the change came from a driver
        /// callback. A change made while the status is Default is tagged GUISet during the write
        /// and reset afterwards. Other statuses are kept as they are.
        /// </summary>
        virtual protected void OnEQValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            AudioSliderItem sliderItem = ((obj.Source as FrameworkElement).DataContext as AudioSliderItem);
            // Sliders with no menu name are not EQ bands, so the event is swallowed and nothing is
            // marked as changed.
            if (String.IsNullOrEmpty(sliderItem.MenuName))
            {
                obj.Handled = true;
                return;
            }
            _isEQDataChanged = true;
            // A match against the factory list by the active EQ name decides which buttons may be
            // used.
            var omenData = AudioPresetList.DataListTopButtonCollection.FirstOrDefault(x => x.MenuName.Equals(Properties.Resources.Text_FACTORY)) as OMENModeDataItem;
            var model = omenData.ModeDataList.FirstOrDefault(x => x.DataName.MenuName.Equals(ActiveEQText.MenuName));
            if (model != null)
            {
                ButtonDiscardChange.MenuEnabled = CommonButtonCollection[0].MenuEnabled = _isEQDataChanged;
            }
            else
            {
                SetAllCommonbuttonStatus(_isEQDataChanged);
            }
            // DriverCallBack means the value was just read from the device, so writing it back is
            // skipped.
            if (_audioLabModel.DriverValue == DriverValueStatus.DriverCallBack)
                return;
            if (_audioLabModel.DriverValue == DriverValueStatus.Default)
                _audioLabModel.DriverValue = DriverValueStatus.GUISet;
            _audioLabModel.SetEQBandsValue(sliderItem.MenuName, obj.NewValue);
            if (_audioLabModel.DriverValue == DriverValueStatus.GUISet)
                _audioLabModel.DriverValue = DriverValueStatus.Default;
        }

        /// <summary>
        /// Order matters: SetHeadsetHIDInfo must set the headset type before InitializeGUI and
        /// InitializeEQPresets read it to choose slider ranges, meter visibility and the preset
        /// file. These are virtual calls made from a constructor, so an override runs before the
        /// derived constructor body.
        /// </summary>
        public AccessoryHeadsetAudioLabControlViewModel(IAccessoryHeadsetAudioLabControlModel model, IAnalyticsService analyticsService) : base(model, analyticsService)
        {
            SetHeadsetHIDInfo();
            InitializeGUI();
            InitializeEQPresets();
        }

        /// <summary>
        /// Registers DeviceChangeEventHandler with the window message hook; called once from
        /// SetDriverInitialize.
        /// </summary>
        virtual protected void SetupDeviceChange()
        {
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChangeEventHandler);
        }

        /// <summary>
        /// Performs the one-time driver-side setup after construction and returns whether the
        /// headset driver came up. It retries the driver, tries the HID twice, and marks the EQ as
        /// edited if the device bands differ from the selected preset. It then subscribes to
        /// activation, pipe, device-change, window-closing and profile events.
        /// </summary>
        public override bool SetDriverInitialize()
        {
            this.LogInfo($"HeadsetAudioLab VM SetDriverInitialize {_audioLabModel.GetAudioDeviceInfo().HeadsetType}", nameof(SetDriverInitialize));
            bool IsInitializeDriver = InitializeHeadsetDriver();
            // A failed HID initialization is retried once; the second result is not checked.
            if (!_audioLabModel.InitializeHID())
            {
                _audioLabModel.InitializeHID();
            }
            if (!CompareEQValue())
            {
                _isEQDataChanged = true;
                // If the selected preset belongs to the second top-button category, only discard
                // and the first common button are enabled; otherwise all common buttons are.
                if ((AudioPresetList.DataListTopButtonCollection[1] as OMENModeDataItem).ModeDataList.Contains(AudioPresetList.OMENSelectedItem))
                {
                    ButtonDiscardChange.MenuEnabled = CommonButtonCollection[0].MenuEnabled = _isEQDataChanged;
                }
                else
                {
                    SetAllCommonbuttonStatus(true);
                }
            }
            IsActiveChanged += OnViewModelActiveChanged;
            // The pipe name and settings given here must match the sender of the profile-change
            // commands.
            _pipeServer = new PipeServerV2("IXVEVO.Omen.Background.HeadsetAudioLab", OnPipeReceiveClient, null, false, 3);
            _pipeServer.StartServer();
            SetupDeviceChange();
            Application.Current.MainWindow.Closing += MainWindow_Closing;
            ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            return IsInitializeDriver;
        }

        /// <summary>
        /// Binds the Windows audio controls to this headset by PID and VID as four-digit lowercase
        /// hex, for example 0x2841 becomes "2841" and 0x03F0 becomes "03f0". One callback handles
        /// both meters and is told the flow.
        /// </summary>
        virtual protected void InitializeWinAudioControl()
        {
            _audioLabModel.AudioDeviceControl.InitializeAudioControls(_audioDataFlow, _audioLabModel.GetAudioDeviceInfo().PID.ToString("x4"), _audioLabModel.GetAudioDeviceInfo().VID.ToString("x4"));
            _audioLabModel.AudioDeviceControl.RegisterSpeakerPeekMeterCallBack(OnRenderVolumeCallBack);
            _audioLabModel.AudioDeviceControl.RegisterMicrophonePeekMeterCallBack(OnRenderVolumeCallBack);
        }

        /// <summary>
        /// Reverses InitializeWinAudioControl: the meter callbacks are removed before the controls
        /// are uninitialized.
        /// </summary>
        virtual protected void UnintializeWinAudioControl()
        {
            _audioLabModel.AudioDeviceControl.UnRegisterSpeakerPeekMeterCallBack(OnRenderVolumeCallBack);
            _audioLabModel.AudioDeviceControl.UnRegisterMicrophonePeekMeterCallBack(OnRenderVolumeCallBack);
            _audioLabModel.AudioDeviceControl.UnInitializeAudioControls();
        }

        /// <summary>
        /// Profile-change notifications are taken only while this view model is active and dropped
        /// when it goes inactive.
        /// </summary>
        private void OnViewModelActiveChanged(object sender, EventArgs e)
        {
            if (IsActive)
            {
                ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            }
            else
            {
                ProfileManager.Instance.UnsubscribeProfileChanged(OnProfileChanged);
            }
        }

        /// <summary>
        /// A profile switch discards the unsaved-edit flag before the presets and feature values
        /// are reloaded.
        /// </summary>
        private void OnProfileChanged()
        {
            _isEQDataChanged = false;
            UpdateGUISettings();
        }

        public override void OnNavigatedFrom(Prism.Regions.NavigationContext navigationContext)
        {
            base.OnNavigatedFrom(navigationContext);
        }

        /// <summary>
        /// If the driver-check mask is still showing from a failed start, the driver and HID setup
        /// is retried and the mask hides on success. The GUI is refreshed from registry and device
        /// in every case.
        /// </summary>
        public override void OnNavigatedTo(Prism.Regions.NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            var maskMenuItem = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals("DriverCheckMask")).MaskText;
            if (maskMenuItem.MenuVisibility)
            {
                if (InitializeHeadsetDriverAndHID())
                {
                    maskMenuItem.MenuVisibility = false;
                }
            }
            UpdateGUISettings();
        }

        /// <summary>
        /// Queued on the dispatcher at Background priority. Status stays ProfileChange while the
        /// selected preset and speaker feature values are reloaded. Slider changes made by that
        /// reload therefore do not count as GUI edits, and the status returns to Default after
        /// CALLBACK_WAIT.
        /// </summary>
        private void UpdateGUISettings()
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                if (_audioLabModel.DriverValue != DriverValueStatus.ProfileChange)
                    _audioLabModel.DriverValue = DriverValueStatus.ProfileChange;
                InitializePresetUserData();
                GetSpeakerFeatureValues();
                Thread.Sleep(CALLBACK_WAIT);
                _audioLabModel.DriverValue = DriverValueStatus.Default;
            }));
        }

        /// <summary>
        /// Handles commands from another process: "OnProfileChangedStart" sets DriverValue to
        /// ProfileChange and "OnProfileChangedEnd" sets it back to Default. Any other text is
        /// ignored.
        /// </summary>
        private void OnPipeReceiveClient(object Msg)
        {
            string Command = (Msg as PerseusRevMsg).SendParameter.ToString();
            if (Command.Equals("OnProfileChangedStart"))
            {
                _audioLabModel.DriverValue = DriverValueStatus.ProfileChange;
            }
            if (Command.Equals("OnProfileChangedEnd"))
            {
                _audioLabModel.DriverValue = DriverValueStatus.Default;
            }
        }

        /// <summary>
        /// Returns true when there is no selected preset or it carries no AudioEQModel. Otherwise
        /// it returns false on the first band whose slider text differs from the preset's value at
        /// the same index. Because this is a string compare, the slider's text form must match
        /// EQValues[i].ToString().
        /// </summary>
        private bool CompareEQValue()
        {
            bool result = true;
            if (AudioPresetList.OMENSelectedItem == null)
                return result;
            AudioEQModel eqModel = (AudioPresetList.OMENSelectedItem.DataObject as AudioEQModel);
            if (eqModel == null)
                return result;
            for (int i = 0; i < AudioBandsCollection.Count; i++)
            {
                if (!(AudioBandsCollection[i].AudioSlider as AudioSliderItem).SliderValue.Equals(eqModel.EQValues[i].ToString()))
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Turns a 0–1 peak into a 0–100 meter value rounded up, for example 0.423 gives 42.3 and
        /// then "43". Render peaks go to the headphone meter, capture peaks to the first level
        /// slider, and other flows are ignored.
        /// </summary>
        private void OnRenderVolumeCallBack(AudioDataFlow audioFlow, float value)
        {
            switch (audioFlow)
            {
                case AudioDataFlow.eRender:
                    (HeadPhone.AudioPeekMeterBar as AudioSliderItem).SliderValue = Math.Ceiling(value * 100).ToString();
                    break;
                case AudioDataFlow.eCapture:
                    (AudioLevelCollection[0].AudioPeekMeterBar as AudioSliderItem).SliderValue = Math.Ceiling(value * 100).ToString();
                    break;
            }
        }

        /// <summary>
        /// Maps the headset type to the accessory type used for attach checks and auto reports; any
        /// headset not listed falls back to the generic Headset type.
        /// </summary>
        protected Core.Model.Device.Models.AccessoryEnums.AccessoryType GetHeadsetType()
        {
            var type = Core.Model.Device.Models.AccessoryEnums.AccessoryType.Headset;
            switch (_audioLabModel.GetAudioDeviceInfo().HeadsetType)
            {
                case OMENHeadsets.OMEN_REACTOR:
                    type = Core.Model.Device.Models.AccessoryEnums.AccessoryType.OmenHeadset;
                    break;
                case OMENHeadsets.OMEN_SOMBRA:
                    type = Core.Model.Device.Models.AccessoryEnums.AccessoryType.Headset_Sombra;
                    break;
                case OMENHeadsets.HYPER_X_CLOUDIII_WIRELESS:
                    type = Core.Model.Device.Models.AccessoryEnums.AccessoryType.HyperXCloudIIIWireless;
                    break;
                case OMENHeadsets.HYPER_X_CLOUD_2:
                    type = Core.Model.Device.Models.AccessoryEnums.AccessoryType.HyperXCloud2;
                    break;
                case OMENHeadsets.OMEN_BLACKHAWK_5:
                    type = Core.Model.Device.Models.AccessoryEnums.AccessoryType.OmenBlackhawk5;
                    break;
            }
            return type;
        }

        /// <summary>
        /// When the headset is attached, a driver and HID setup runs only for an interface arrival
        /// with the matching class GUID (compared ignoring case) and a MicIn00Wave or
        /// HeadSetIn00Wave name. When it is not attached, the driver and Windows audio are torn
        /// down and unsaved EQ edits are dropped. The driver-check mask is also hidden.
        /// </summary>
        virtual protected void DeviceChangeEventHandler(DeviceChangeEventObject obj)
        {
            bool isAttached = DeviceModel.Instance.IsAccessoryAttached(GetHeadsetType());
            var item = (Core.Common.MessageHook.Struct.DEV_BROADCAST_DEVICEINTERFACE)obj.Payload.Object;
            this.LogInfo($"HeadsetAudioLab DeviceChangeEventHandler {_audioLabModel.GetAudioDeviceInfo().HeadsetType} isAttached={isAttached}", nameof(DeviceChangeEventHandler));
            if (isAttached)
            {
                if (item.dbcc_classguid.ToString().Equals("6994AD04-93EF-11D0-A3CC-00A0C9223196", StringComparison.CurrentCultureIgnoreCase) && (item.dbcc_name.Contains("MicIn00Wave") || item.dbcc_name.Contains("HeadSetIn00Wave")))
                {
                    InitializeHeadsetDriverAndHID();
                }
            }
            else
            {
                _audioLabModel.UnInitializeDriver();
                UnintializeWinAudioControl();
                // Unsaved edits are discarded by running the leave mask's continue path with
                // SelectionChange as the pending action.
                if (_isEQDataChanged)
                {
                    _isEQDataChanged = false;
                    _navigateState = NavigateState.SelectionChange;
                    OnLeaveMaskButtonClick(Properties.Resources.Test_Continue);
                }
                var maskMenuItem = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals("DriverCheckMask")).MaskText;
                maskMenuItem.MenuVisibility = false;
            }
        }

        /// <summary>
        /// Stops at false if the driver fails. Otherwise it tries the HID twice, and if the EQ
        /// on/off slider reads "1" it sets the hardware EQ mode to Flat. It then reloads the
        /// selected preset from the registry.
        /// </summary>
        private bool InitializeHeadsetDriverAndHID()
        {
            if (!InitializeHeadsetDriver())
                return false;
            if (!_audioLabModel.InitializeHID())
            {
                _audioLabModel.InitializeHID();
            }
            if ((EQONOFFControl.MiddleSlider as AudioSliderItem).SliderValue.Equals("1"))
            {
                _audioLabModel.SetHWEQMode(HeadsetHWEQMode.Flat);
            }
            InitializePresetUserData();
            return true;
        }

        /// <summary>
        /// Report callbacks may arrive off the UI thread, so the bound property is set through the
        /// dispatcher. A message that is not WirelessInfo counts as disconnected.
        /// </summary>
        private void WirelessStatusChange(object sender, object msg)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var value = msg as WirelessInfo;
                WarningViewVisibility = value == null || !value.IsConnected;
            }));
        }

        /// <summary>
        /// While the driver-check mask shows, the driver was never brought up, so there is nothing
        /// to tear down on close.
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            var maskMenuItem = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals("DriverCheckMask")).MaskText;
            if (maskMenuItem.MenuVisibility)
                return;
            _audioLabModel.UnInitializeDriver();
            UnintializeWinAudioControl();
        }

        /// <summary>
        /// Tries the model's driver setup up to 12 times and sleeps 100 ms after each try,
        /// including a successful one. The caller's thread is blocked for 0.1 to 1.2 s. On success
        /// it registers the three driver callbacks, reads all GUI values from the driver and
        /// attaches Windows audio. On failure or exception it shows the driver-check mask and
        /// returns false.
        /// </summary>
        virtual protected bool InitializeHeadsetDriver()
        {
            int repeat = 0;
            bool isSuccessed = false;
            try
            {
                do
                {
                    isSuccessed = _audioLabModel.InitializeHeadsetDriver();
                    Thread.Sleep(100);
                    repeat++;
                } while (repeat != 12 && !isSuccessed);

                if (isSuccessed)
                {
                    _audioLabModel.RegisterAudioCallBack(OnAudioLevelCallBack);
                    _audioLabModel.RegisterMicrophoneCallBack(OnMicrophoneCallBack);
                    _audioLabModel.RegisterSpeakerFeatureCallBack(OnSpeakerFeatureCallBack);
                    GetGUIValueFromDriver();
                    InitializeWinAudioControl();
                }
                else
                {
                    var maskMenuItem = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals("DriverCheckMask")).MaskText;
                    maskMenuItem.MenuVisibility = true;

                }
            }
            catch (Exception ex)
            {
                this.LogError($"HeadsetAudioLab M InitializeHeadsetDriver [{_audioLabModel.GetAudioDeviceInfo().HeadsetType}] [{ex.Message}]", nameof(InitializeHeadsetDriver));
                var maskMenuItem = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals("DriverCheckMask")).MaskText;

                maskMenuItem.MenuVisibility = true;
            }

            return isSuccessed;
        }

        /// <summary>
        /// Reads volume and mute levels, then EQ bands, then speaker features from the driver into
        /// the sliders.
        /// </summary>
        virtual protected void GetGUIValueFromDriver()
        {
            GetAudioLevelsValues();
            GetEQValues();
            GetSpeakerFeatureValues();
        }

        /// <summary>
        /// The surround switch reads "1" and its animation shows when surround is enabled,
        /// otherwise "0" with the animation hidden. The EQ on/off switch reads "1" or "0" from the
        /// Equalizer feature.
        /// </summary>
        virtual protected void GetSpeakerFeatureValues()
        {
            string featureValue = "0";
            AudioFeatureCollection[0].FeatureImage.MenuVisibility = _audioLabModel.GetAudioFeatureEnabled(SpeakerFeatures.Surround);
            if (AudioFeatureCollection[0].FeatureImage.MenuVisibility)
                featureValue = "1";
            (AudioFeatureCollection[0].FeatureButtons.MiddleSlider as AudioSliderItem).SliderValue = featureValue;

            featureValue = "0";
            if (_audioLabModel.GetAudioFeatureEnabled(SpeakerFeatures.Equalizer))
            {
                featureValue = "1";
            }
            (EQONOFFControl.MiddleSlider as AudioSliderItem).SliderValue = featureValue;
        }

        /// <summary>
        /// Slider index i is cast to EqualizerBands, so the band order built in
        /// GetAudioEQBandsCollection must match the enum order.
        /// </summary>
        private void GetEQValues()
        {
            for (int i = 0; i < AudioBandsCollection.Count; i++)
            {
                (AudioBandsCollection[i].AudioSlider as AudioSliderItem).SliderValue = _audioLabModel.GetAudioEQBandValue((EqualizerBands)i).ToString();
            }
        }

        /// <summary>
        /// Driver callbacks reach the UI thread through the dispatcher. A callback is dropped when
        /// DriverValue is ordered after GUISet in its enum. Otherwise the status is DriverCallBack
        /// while EQ and feature values are reloaded, so the slider handlers do not send them back.
        /// It is reset to Default after CALLBACK_WAIT.
        /// </summary>
        virtual protected void OnSpeakerFeatureCallBack()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if ((int)_audioLabModel.DriverValue > (int)DriverValueStatus.GUISet)
                    return;
                _audioLabModel.DriverValue = DriverValueStatus.DriverCallBack;
                GetEQValues();
                GetSpeakerFeatureValues();
                Thread.Sleep(CALLBACK_WAIT);
                _audioLabModel.DriverValue = DriverValueStatus.Default;
            }));
        }

        /// <summary>
        /// Same guard and status handling as OnSpeakerFeatureCallBack; refreshes the first level
        /// slider, which holds the mic level and mute state.
        /// </summary>
        private void OnMicrophoneCallBack()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if ((int)_audioLabModel.DriverValue > (int)DriverValueStatus.GUISet)
                    return;
                _audioLabModel.DriverValue = DriverValueStatus.DriverCallBack;
                (AudioLevelCollection[0].AudioSlider as AudioSliderItem).SliderValue = _audioLabModel.GetAudioLevelValue(AudioLevels.Mic);
                GetAudioLevelMute(AudioLevelCollection[0], AudioLevels.Mic);
                Thread.Sleep(CALLBACK_WAIT);
                _audioLabModel.DriverValue = DriverValueStatus.Default;
            }));
        }

        /// <summary>
        /// Same guard and status handling; refreshes the headphone and the second level slider,
        /// which holds the sidetone level and mute state.
        /// </summary>
        private void OnAudioLevelCallBack()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if ((int)_audioLabModel.DriverValue > (int)DriverValueStatus.GUISet)
                    return;
                _audioLabModel.DriverValue = DriverValueStatus.DriverCallBack;
                (HeadPhone.AudioSlider as AudioSliderItem).SliderValue = _audioLabModel.GetAudioLevelValue(AudioLevels.Headphone);
                (AudioLevelCollection[1].AudioSlider as AudioSliderItem).SliderValue = _audioLabModel.GetAudioLevelValue(AudioLevels.SideTone);
                GetAudioLevelMute(HeadPhone, AudioLevels.Headphone);
                GetAudioLevelMute(AudioLevelCollection[1], AudioLevels.SideTone);
                Thread.Sleep(CALLBACK_WAIT);
                _audioLabModel.DriverValue = DriverValueStatus.Default;
            }));
        }

        /// <summary>
        /// Reads the headphone first, then each entry of AudioLevelCollection as AudioLevels value
        /// i + 1. Index 0 reads level 1 and index 1 reads level 2, so the collection order must
        /// follow the enum order after Headphone.
        /// </summary>
        private void GetAudioLevelsValues()
        {
            var audioLevel = AudioLevels.Headphone;
            (HeadPhone.AudioSlider as AudioSliderItem).SliderValue = _audioLabModel.GetAudioLevelValue(AudioLevels.Headphone);
            GetAudioLevelMute(HeadPhone, audioLevel);
            for (int i = 0; i < AudioLevelCollection.Count; i++)
            {
                audioLevel = (AudioLevels)(i + 1);
                (AudioLevelCollection[i].AudioSlider as AudioSliderItem).SliderValue = _audioLabModel.GetAudioLevelValue(audioLevel);
                GetAudioLevelMute(AudioLevelCollection[i], audioLevel);
            }
        }

        /// <summary>
        /// Brings a mute button in line with the device. If MenuChecked already equals the device
        /// mute state, nothing changes. Otherwise MenuChecked is set to the opposite and
        /// GetAudioLevelButtonStatus flips it back, leaving MenuChecked equal to the mute state
        /// with the matching icon and slider enabled state. The device is not written to here.
        /// </summary>
        private void GetAudioLevelMute(AudioSliderModel headPhone, AudioLevels aLevel)
        {
            if (aLevel == AudioLevels.SideTone)
            {
                // The flag is set while the sidetone mute state is being read and is cleared
                // right after, so every sidetone call is processed.
                if (isProcessSideTone)
                {
                    isProcessSideTone = false;
                    return;
                }
                // A sidetone call that arrives while this flag is still set clears it and returns
                // without updating the button.
                isProcessSideTone = true;
            }

            bool isMute = _audioLabModel.GetAudioLevelMuteControl(aLevel);
            isProcessSideTone = false;
            if (headPhone.SliderBottomButton.MenuChecked == isMute)
                return;
            headPhone.SliderBottomButton.MenuChecked = !isMute;
            string audioName = Properties.Resources.Text_Headphone;
            switch (aLevel)
            {
                case AudioLevels.Mic:
                    audioName = Properties.Resources.Text_Mic;
                    break;
                case AudioLevels.SideTone:
                    audioName = Properties.Resources.Text_Sidetone;
                    break;
            }
            GetAudioLevelButtonStatus(audioName);
        }

        /// <summary>
        /// Default identity for this headset: all audio flows, plus the type, PID and VID given
        /// here, with HIDIndex -1. The model stores it and every later type lookup reads it back.
        /// </summary>
        virtual protected void SetHeadsetHIDInfo()
        {
            _audioDataFlow = AudioDataFlow.eAll;
            var hid = new HeadsetInformation
            {
                HeadsetType = OMENHeadsets.OMEN_SOUNDPLUS,
                PID = 0x2841,
                VID = 0x03F0,
                HIDIndex = -1
            };
            _audioLabModel.SetHeadsetHIDInfo(hid);
        }

        override protected string GetGAModuleName()
        {
            return GaConstants.AccessoryHeadsetAudioLabModuleName;
        }

        override protected string GetGACategoryName()
        {
            return GaConstants.CategoryHeadset;
        }

        /// <summary>
        /// Loads factory presets from an embedded JSON file, choosing the Sombra file for
        /// OMEN_SOMBRA and HYPER_X_CLOUD_2. It builds the preset list control with its item
        /// commands and fills the FACTORY category. It then loads user presets and reselects the
        /// preset stored in the registry.
        /// </summary>
        virtual protected void InitializeEQPresets()
        {
            string fileName = "IXVEVO.Omen.Core.Model.DataStructure.JSON.AudioDevice.EqualizerPreset.json";
            var defaultValue = _audioLabModel.GetAudioDeviceInfo().HeadsetType;
            if (defaultValue == OMENHeadsets.OMEN_SOMBRA || defaultValue == OMENHeadsets.HYPER_X_CLOUD_2)
            {
                fileName = "IXVEVO.Omen.Core.Model.DataStructure.JSON.AudioDevice.EqualizerPresetSombra.json";
            }
            List<AudioEQModel> eqList = null;
            using (var jsonStream = CommonDataStructureHelper.GetAJsonStreamFromCommonDataStructure(fileName))
            using (var sr = new StreamReader(jsonStream))
            {
                eqList = JsonConvert.DeserializeObject<List<AudioEQModel>>(sr.ReadToEnd());
            }
            AudioPresetList = new OMENDataListControlViewModel(_localResourceDictionary)
            {
                OnListItemSelectionChangedEvent = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(OnOMENDataItemSelectionChanged),
                OnOMENDataEditClickEvent = new DelegateCommand<string>(OnOMENDataEditClick),
                OnOMENDataDeleteClickEvent = new DelegateCommand<string>(OnOMENDataDeleteClick),
                OnOMENDataDuplicClickEvent = new DelegateCommand<string>(OnOMENDataDuplicateClick),
                OnOMENDataConfigButtonClickEvent = new DelegateCommand<string>(OnListConfigButtonClick),
                OnDataItemKeyUpEvent = new DelegateCommand<KeyEventArgs>(OnDataKeyUp),
                OnDataItemLostFocusEvent = new DelegateCommand<RoutedEventArgs>(OnDataLostFocus),
            };
            AudioPresetList.DataListBottomButtonCollection = AudioPresetList.GetBottomButtonCollection();

            (AudioPresetList.DataListTopButtonCollection.FirstOrDefault(x => x.MenuName.Equals(Properties.Resources.Text_FACTORY)) as OMENModeDataItem).ModeDataList = GetFactoryOMENDataCollection(eqList);
            InitializePresetUserData();
        }

        /// <summary>
        /// Duplicates the "Default" preset into a new item and stores it in the registry through
        /// SaveSelectedPresetToRegistry with false as its first argument.
        /// </summary>
        private void OnListConfigButtonClick(string obj)
        {
            IOMENDataControlModel model = AudioPresetList.DuplicateOMENData("Default", null, "");
            _audioLabModel.SaveSelectedPresetToRegistry(false, model.DataObject as AudioEQModel);
        }

        /// <summary>
        /// When the name model is not MenuEnabled, leaving the text box commits the typed name as
        /// if Enter were pressed. Otherwise the box is reset to the stored name.
        /// </summary>
        private void OnDataLostFocus(RoutedEventArgs obj)
        {
            var textBox = obj.Source as TextBox;
            var model = ((textBox.Parent as DockPanel).DataContext as IOMENDataControlModel);
            if (!(textBox.DataContext as OMENDataNameModel).MenuEnabled)
            {
                model.DataName.MenuName = textBox.Text;
                SetDataItemName(model, Key.Enter);
            }
            else
            {
                textBox.Text = model.DataName.MenuName;
            }
        }

        /// <summary>
        /// Enter copies the typed text into the model before SetDataItemName. Escape calls it
        /// without copying, so the stored name stays. Other keys are ignored.
        /// </summary>
        private void OnDataKeyUp(KeyEventArgs obj)
        {
            TextBox textBox = null;
            IOMENDataControlModel model = null;
            switch (obj.Key)
            {
                case Key.Enter:
                    textBox = obj.Source as TextBox;
                    model = ((textBox.Parent as DockPanel).DataContext as IOMENDataControlModel);
                    model.DataName.MenuName = textBox.Text;
                    SetDataItemName(model, obj.Key);
                    break;
                case Key.Escape:
                    textBox = obj.Source as TextBox;
                    model = ((textBox.Parent as DockPanel).DataContext as IOMENDataControlModel);
                    SetDataItemName(model, obj.Key);
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the USER list from the registry and looks for the registry's selected key there
        /// first, then in the FACTORY list. It opens in USER mode only when the key is a user
        /// preset, otherwise ALL. If neither list has the key, the selection, mode and active EQ
        /// name are left unchanged.
        /// </summary>
        protected void InitializePresetUserData()
        {
            var userList = GetUserEQData();
            var userOMENItem = AudioPresetList.DataListTopButtonCollection.FirstOrDefault(x => x.MenuName.Equals(Properties.Resources.Text_USER)) as OMENModeDataItem;
            userOMENItem.ModeDataList = userList;
            string initialMode = Properties.Resources.Text_ALL;
            var previousEQKey = _audioLabModel.GetSelectedEQFromRegistry();
            var selectItem = userOMENItem.ModeDataList.FirstOrDefault(x => (x.DataObject as AudioEQModel).EQDataKey.Equals(previousEQKey));
            if (selectItem != null)
            {
                initialMode = Properties.Resources.Text_USER;
            }
            else
            {
                var factoryOMENItem = AudioPresetList.DataListTopButtonCollection.FirstOrDefault(x => x.MenuName.Equals(Properties.Resources.Text_FACTORY)) as OMENModeDataItem;
                selectItem = factoryOMENItem.ModeDataList.FirstOrDefault(x => (x.DataObject as AudioEQModel).EQDataKey.Equals(previousEQKey));
            }
            if (selectItem == null)
                return;
            AudioPresetList.OMENSelectedItem = selectItem;
            AudioPresetList.SetInitialieMode(initialMode);
            ActiveEQText.MenuName = (selectItem.DataObject as AudioEQModel).EQName;
        }

        /// <summary>
        /// Wraps each registry preset in a list item, in the order the registry returns them.
        /// </summary>
        private List<IOMENDataControlModel> GetUserEQData()
        {
            var userEQList = _audioLabModel.GetUserEQDataFromRegistry();
            List<IOMENDataControlModel> userList = new List<IOMENDataControlModel>();
            foreach (var item in userEQList)
            {
                userList.Add(AudioPresetList.GetOMENDataItem(item));
            }
            return userList;
        }

        /// <summary>
        /// With no unsaved EQ edits, editing starts with nothing to keep. If the clicked item's
        /// name is not MenuEnabled, editing starts with the edit flag. Otherwise the leave mask
        /// asks first, and EditingData records what to resume. Items are matched by the key in
        /// their first hover button's MenuData.
        /// </summary>
        private void OnOMENDataEditClick(string obj)
        {
            _selectedOMENDataKey = obj;
            if (!_isEQDataChanged)
            {
                SetEditAudioData(false);
                return;
            }
            var EQName = AudioPresetList.OMENDataCollection.FirstOrDefault(x => x.DataHoverCollection[0].MenuData.Equals(obj));
            if (!EQName.DataName.MenuEnabled)
            {
                SetEditAudioData(_isEQDataChanged);
                return;
            }
            _navigateState = NavigateState.EditingData;
            var maskMenuItem = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals("LeaveMask")).MaskText;
            maskMenuItem.MenuVisibility = true;
        }

        /// <summary>
        /// Deletes at once when there are no unsaved edits; otherwise it shows the leave mask with
        /// DeleteData pending.
        /// </summary>
        private void OnOMENDataDeleteClick(string obj)
        {
            _selectedOMENDataKey = obj;
            if (!_isEQDataChanged)
            {
                DeleteAudioEQPreset();
                return;
            }
            _navigateState = NavigateState.DeleteData;
            var maskMenuItem = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals("LeaveMask")).MaskText;
            maskMenuItem.MenuVisibility = true;
        }

        /// <summary>
        /// Duplicates at once when there are no unsaved edits; otherwise it shows the leave mask
        /// with DuplicateData pending.
        /// </summary>
        private void OnOMENDataDuplicateClick(string obj)
        {
            _selectedOMENDataKey = obj;
            if (!_isEQDataChanged)
            {
                SetDuplicateAudioData();
                return;
            }
            _navigateState = NavigateState.DuplicateData;
            var maskMenuItem = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals("LeaveMask")).MaskText;
            maskMenuItem.MenuVisibility = true;
        }

        /// <summary>
        /// Ignores events with no added item and swallows exactly one event after
        /// _isCancelListboxSelect is set. With unsaved edits and a previous selection, it remembers
        /// the previous item and asks through the leave mask before switching. Otherwise it applies
        /// the new preset's bands, clears the edit flag and buttons, and saves its key as the
        /// selected one.
        /// </summary>
        virtual protected void OnOMENDataItemSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs obj)
        {
            if (obj.AddedItems.Count == 0)
            {
                obj.Handled = true;
                return;
            }
            if (_isCancelListboxSelect)
            {
                obj.Handled = true;
                _isCancelListboxSelect = false;
                return;
            }
            var model = obj.AddedItems[0] as OMENDataControlModel;
            if (_isEQDataChanged && obj.RemovedItems.Count > 0)
            {
                _previousSelectedData = obj.RemovedItems[0] as OMENDataControlModel;
                var maskMenuItem = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals("LeaveMask")).MaskText;
                maskMenuItem.MenuVisibility = true;
                _navigateState = NavigateState.SelectionChange;
                obj.Handled = true;
                return;
            }

            SetAudioBandsCollectionValue(model.DataObject as AudioEQModel);
            _isEQDataChanged = false;
            SetAllCommonbuttonStatus(_isEQDataChanged);
            _audioLabModel.SaveSelectedEQKeyToRegisrty((model.DataObject as AudioEQModel).EQDataKey);
        }

        /// <summary>
        /// Only presets whose HPDemand is true appear in the FACTORY list, in file order.
        /// </summary>
        private List<IOMENDataControlModel> GetFactoryOMENDataCollection(List<AudioEQModel> eqList)
        {
            List<IOMENDataControlModel> userList = new List<IOMENDataControlModel>();
            foreach (var item in eqList)
            {
                if (item.HPDemand)
                {
                    userList.Add(AudioPresetList.GetOMENDataItem(item.EQName, item, true));
                }
            }
            return userList;
        }

        /// <summary>
        /// Creates the headphone slider, the level sliders, the ten EQ bands and the feature
        /// switches. The last level slider's peak meter is hidden when the headset type's numeric
        /// value is below OMEN_TRESESBY.
        /// </summary>
        virtual protected void InitializeGUI()
        {
            HeadPhone = GetAudioLevelSliderControl(Properties.Resources.Text_Headphone, "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/icon_headphone@3x.png",
                "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/img_bar@3x.png", string.Empty, TitleString.None);
            AudioLevelCollection = GetAudioLevelCollection();
            if ((int)_audioLabModel.GetAudioDeviceInfo().HeadsetType < (int)OMENHeadsets.OMEN_TRESESBY)
            {
                AudioLevelCollection.Last().AudioPeekMeterBar.MenuVisibility = false;
            }
            AudioBandsCollection = GetAudioEQBandsCollection();
            AudioFeatureCollection = GetAudioFeatureCollection();
        }

        /// <summary>
        /// The feature animation starts hidden; GetSpeakerFeatureValues shows it when the device
        /// reports the feature on.
        /// </summary>
        protected AudioFeatureModel GetAudioFeatureControl(string featureName, string tipString, TitleString enumTitle, List<string> featureImageON, string featureImageOFF)
        {
            return new AudioFeatureModel()
            {
                FeatureName = GetTextBlockTipModel(featureName, tipString, enumTitle, _localResourceDictionary["AudioBaseTextBlockStyle"] as Style),
                FeatureButtons = GetONOFFControlModel(enumTitle),
                FeatureImage = new AudioFeatureGifItem
                {
                    MenuStyle = _localResourceDictionary["FeatureImageStyle"] as Style,
                    MenuOFFImage = featureImageOFF,
                    ListPngPath = featureImageON,
                    MenuVisibility = false
                }
            };
        }

        /// <summary>
        /// Expands a format path into numbered frame paths starting at 1000. For example, a count
        /// of 450 gives frames 1000 through 1449. An empty path gives an empty list.
        /// </summary>
        protected List<string> GetListPNGFilePath(string pngPath, int pngCount)
        {
            List<string> listPng = new List<string>();
            if (String.IsNullOrEmpty(pngPath))
            {
                return listPng;
            }
            for (int PNGIndex = 0; PNGIndex < pngCount; ++PNGIndex)
            {
                listPng.Add(string.Format(pngPath, 1000 + PNGIndex));
            }
            return listPng;
        }

        virtual protected ObservableCollection<AudioFeatureModel> GetAudioFeatureCollection()
        {
            return new ObservableCollection<AudioFeatureModel>
            {
                GetAudioFeatureControl(Properties.Resources.Text_7_1_Surround_Sound, Properties.Resources.Text_tip_surround, TitleString.Surround,
                     GetListPNGFilePath("/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/images/Surround/Icon_3D Surround Sound_{0}.png", 450), "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/icon_surround sound_off@3x.png"),
            };
        }

        /// <summary>
        /// EQ band range is ±20, or ±18 for Sombra, Cloud 2 and Cloud III Wireless headsets, and
        /// each band starts at "0". The menu name is also the band label and the key passed to
        /// SetEQBandsValue.
        /// </summary>
        private AudioSliderModel GetAudioBandSliderControl(string menuName)
        {
            string max = "+20";
            string min = "-20";
            var deviceInfo = _audioLabModel.GetAudioDeviceInfo().HeadsetType;
            if (deviceInfo == OMENHeadsets.OMEN_SOMBRA || deviceInfo == OMENHeadsets.HYPER_X_CLOUD_2 || deviceInfo == OMENHeadsets.HYPER_X_CLOUDIII_WIRELESS)
            {
                max = "+18";
                min = "-18";
            }
            return new AudioSliderModel()
            {
                SliderTopText = GetTextBlockTipModel(menuName, string.Empty, TitleString.None, _localResourceDictionary["SliderTopTextStyle"] as Style),
                AudioSlider = new AudioSliderItem
                {
                    MenuName = menuName,
                    MenuStyle = _localResourceDictionary["CustomAudioSlider"] as Style,
                    MaxValue = max,
                    MinValue = min,
                    SliderValueChanged = OnEQValueChangedkEvent,
                    SliderValue = "0"
                }
            };
        }

        /// <summary>
        /// Level sliders run 0–100 and start at 80. The read-only peak meter starts at 60, and the
        /// bottom button carries the menu name so the shared mute command knows which level was
        /// clicked.
        /// </summary>
        protected AudioSliderModel GetAudioLevelSliderControl(string menuName, string audioBottomImage, string audioLeftImage, string tipString, TitleString enumTitle)
        {
            return new AudioSliderModel()
            {
                SliderTopText = GetTextBlockTipModel(menuName, tipString, enumTitle, _localResourceDictionary["SliderTopTextStyle"] as Style),
                SliderLeftImage = audioLeftImage,
                AudioSlider = new AudioSliderItem
                {
                    MenuName = menuName,
                    MenuStyle = _localResourceDictionary["CustomAudioSlider"] as Style,
                    MaxValue = 100.ToString(),
                    MinValue = 0.ToString(),
                    SliderValueChanged = OnSliderValueChangedkEvent,
                    SliderValue = 80.ToString(),
                    MenuEnabled = true
                },
                SliderBottomButton = new Core.UI.Common.Models.MenuItem
                {
                    MenuStyle = _localResourceDictionary["SliderBottomButtonStyle"] as Style,
                    MenuImage = audioBottomImage,
                    MenuVisibility = true,
                    MenuCommand = OnAudioLevelButtonClickEvent,
                    MenuData = menuName
                },
                AudioPeekMeterBar = new AudioSliderItem
                {
                    MenuStyle = _localResourceDictionary["CustomReadOnlyAudioSlider"] as Style,
                    MaxValue = 100.ToString(),
                    MinValue = 0.ToString(),
                    SliderValue = 60.ToString(),
                    MenuVisibility = true
                }
            };
        }

        /// <summary>
        /// Ten bands in ascending frequency. This order is the index used by GetEQValues,
        /// CompareEQValue and the preset EQValues arrays.
        /// </summary>
        private ObservableCollection<AudioSliderModel> GetAudioEQBandsCollection()
        {
            return new ObservableCollection<AudioSliderModel>
            {
                GetAudioBandSliderControl("30"),
                GetAudioBandSliderControl("60"),
                GetAudioBandSliderControl("120"),
                GetAudioBandSliderControl("250"),
                GetAudioBandSliderControl("500"),
                GetAudioBandSliderControl("1K"),
                GetAudioBandSliderControl("2K"),
                GetAudioBandSliderControl("4K"),
                GetAudioBandSliderControl("8K"),
                GetAudioBandSliderControl("16K")
            };
        }

        /// <summary>
        /// Mic first, then sidetone; the callbacks and GetAudioLevelsValues depend on these
        /// positions.
        /// </summary>
        virtual protected ObservableCollection<AudioSliderModel> GetAudioLevelCollection()
        {
            return new ObservableCollection<AudioSliderModel>
            {
                GetAudioLevelSliderControl(Properties.Resources.Text_Mic,"/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/icon_mic@3x.png",string.Empty,string.Empty, TitleString.None),
                GetAudioLevelSliderControl(Properties.Resources.Text_Sidetone,"/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/icon_sidetone@3x.png",string.Empty,
                Properties.Resources.Text_tip_sidetone, TitleString.Sidetone),
                
            };
        }

        /// <summary>
        /// The base class handles the mask first; only a Continue answer goes on to delete the
        /// preset.
        /// </summary>
        override protected void OnDeleteMaskButtonClick(string obj)
        {
            base.OnDeleteMaskButtonClick(obj);
            if (!obj.Equals(Properties.Resources.Test_Continue))
                return;
            DeleteAudioEQPreset();
        }


        /// <summary>
        /// Removes the preset from the list and the registry and loads the bands of the item the
        /// list moved to. Only when the list falls back to "Default" are the edit flag, discard
        /// button and common buttons cleared.
        /// </summary>
        private void DeleteAudioEQPreset()
        {
            var toEqKey = AudioPresetList.DeleteOMENData(_selectedOMENDataKey);
            _audioLabModel.DeletePresetDataInRegistry(_selectedOMENDataKey, toEqKey);
            var audioData = AudioPresetList.OMENSelectedItem.DataObject as AudioEQModel;
            SetAudioBandsCollectionValue(audioData);
            if (!toEqKey.Equals("Default"))
                return;
            _isEQDataChanged = false;
            ButtonDiscardChange.MenuEnabled = false;
            SetAllCommonbuttonStatus(_isEQDataChanged);
        }
    }
}
