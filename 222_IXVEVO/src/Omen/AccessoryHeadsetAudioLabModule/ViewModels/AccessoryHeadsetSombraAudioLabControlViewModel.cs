/*
 * Runs the audio lab page for the Sombra headset and is the base of the Foghorn and Viper pages.
 * Volume and mute go through the model's AudioDeviceControl: callbacks registered in
 * InitializeWinAudioControl push driver changes onto the headphone and mic sliders, and button
 * clicks push mute back. Device arrival comes through OnAudioDeviceStateChange, which calls
 * InitializeHeadsetDriver and then loads preset data on the dispatcher; removal tears the driver
 * and callbacks down. When driver init fails because of the Isst driver, only the volume controls
 * are set up and a dismissible warning is shown.
 */
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.AudioControlLib;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.AudioControlLib.Enums;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.AudioControlLib.Structures;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Enums;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Interfaces;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Properties;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Structures;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;
using Prism.Commands;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using IXVEVO.Omen.AccessoryMonitorAudioModule.Enums;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.ViewModels
{
    public class AccessoryHeadsetSombraAudioLabControlViewModel : AccessoryHeadsetAudioLabControlViewModel
    {
        private bool _isWarningVisible = false;
        private bool _isOverwrittenByIsst = false;
        private DelegateCommand _closeWarningCommand;

        public AccessoryHeadsetSombraAudioLabControlViewModel(IAccessoryHeadsetAudioLabControlModel AccModel, IAnalyticsService analyticsService) : base(AccModel, analyticsService)
        {
            // Clears the PowerBy and CmediaLogo texts and labels the EQ band scale from +18 at the
            // top to -18 at the bottom.
            PowerBy.MenuName = string.Empty;
            CmediaLogo = string.Empty;
            EQBandBackground.TopUnitValue.MenuName = "+18";
            EQBandBackground.BottomUnitValue.MenuName = "-18";
        }

        private void OnMicrophoneVolumeCallBack(AudioVolumeNotificationData cData)
        {
            SetGUIAudioVolume(AudioLevelCollection[0], cData);
        }

        private void OnSpeakerVolumeCallBack(AudioVolumeNotificationData cData)
        {
            SetGUIAudioVolume(HeadPhone, cData);
        }

        /// <summary>
        /// Called from the volume callbacks; the slider write is queued on the UI dispatcher, while
        /// the mute-button update below runs on the calling thread.
        /// </summary>
        private void SetGUIAudioVolume(AudioSliderModel audioModel, AudioVolumeNotificationData audioData)
        {
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                // Drops the update whenever DriverValue ranks above DriverCallBack.
                if (_audioLabModel.DriverValue > DriverValueStatus.DriverCallBack)
                {
                    return;
                }

                var audioSlider = (audioModel.AudioSlider as AudioSliderItem);
                // MasterVolume is scaled to percent and rounded, so 0.756 becomes 76 and is
                // compared as the string "76"; an equal string skips the write.
                double sliderVal = System.Math.Round(audioData.MasterVolume * 100);
                if (!audioSlider.SliderValue.Equals(sliderVal.ToString()))
                {
                    // The write is bracketed by DriverCallBack and, after a 20 ms pause, Default,
                    // so DriverValue reads DriverCallBack while the slider changes.
                    _audioLabModel.DriverValue = DriverValueStatus.DriverCallBack;
                    audioSlider.SliderValue = sliderVal.ToString();
                    Thread.Sleep(20);
                    _audioLabModel.DriverValue = DriverValueStatus.Default;
                }
            }));

            if (audioModel.SliderBottomButton.MenuChecked != audioData.Muted)
            {
                // The bottom button's MenuChecked is stored as the inverse of Muted, and the
                // button status is then recomputed from the slider's title.
                audioModel.SliderBottomButton.MenuChecked = !audioData.Muted;
                GetAudioLevelButtonStatus(audioModel.SliderTopText.TitleText.MenuName);
            }
        }

        private void OnAudioDeviceStateChange(AudioDeviceChangeData audioDeviceData)
        {
            // VID and PID are formatted as four lowercase hex digits, e.g. 0x3d41 becomes "3d41",
            // before being matched against the endpoint hardware ID.
            OMENHeadsets headsetType = _audioLabModel.GetAudioDeviceInfo().HeadsetType;
            string deviceVID = _audioLabModel.GetAudioDeviceInfo().VID.ToString("x4");
            string devicePID = _audioLabModel.GetAudioDeviceInfo().PID.ToString("x4");
            if (_audioLabModel.IsWorkingHIDAudioDevice(audioDeviceData.PKEY_AudioEndpoint_HWID, devicePID, deviceVID) == true)
            {
                // Device states other than active and not-present are ignored.
                switch (audioDeviceData.DeviceState)
                {
                    case AudioDeviceState.DEVICE_STATE_ACTIVE:
                        Core.Common.Extensions.LoggingExtensions.LogInfo(this, "HeadsetAudioLab OnAudioDeviceStateChange: audioDeviceData.PKEY_AudioEndpoint_JackSubType= " + audioDeviceData.PKEY_AudioEndpoint_JackSubType);
                        // For a Viper device any active matching endpoint qualifies; otherwise the
                        // endpoint's jack subtype must equal this GUID, compared ignoring case.
                        if (headsetType == OMENHeadsets.OMEN_ACCESSORY_HP_VIPER || string.Equals(audioDeviceData.PKEY_AudioEndpoint_JackSubType, "{DFF21BE3-F70F-11D0-B917-00A0C9223196}", System.StringComparison.OrdinalIgnoreCase))
                        {
                            if (InitializeHeadsetDriver() == false)
                            {
                                return;
                            }

                            // Preset loading is queued at background priority only after the
                            // driver initialized successfully.
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new System.Action(() =>
                            {
                                InitializePresetUserData();
                            }));
                        }
                        break;
                    case AudioControlLib.Enums.AudioDeviceState.DEVICE_STATE_NOTPRESENT:
                        // Removal releases the driver first and then the endpoint volume and mute
                        // callbacks.
                        _audioLabModel.UnInitializeDriver();
                        UnintializeWinAudioControl();
                        break;
                }
            }
        }

        protected override void SetHeadsetHIDInfo()
        {
            _audioDataFlow = AudioDataFlow.eAll;
            _audioLabModel.SetHeadsetHIDInfo(new HeadsetInformation { HeadsetType = OMENHeadsets.OMEN_ACCESSORY_HP_SOMBRA, PID = 0x3d41, VID = 0x03F0, HIDIndex = -1 });
        }

        /// <summary>
        /// Returns false in three cases: headset not attached, driver init failed with an Isst
        /// overwrite, or driver init failed otherwise. Each branch expects MaskPageCollection to
        /// hold an entry whose MenuData is DriverCheckMask.
        /// </summary>
        protected override bool InitializeHeadsetDriver()
        {
            bool bResult = DeviceModel.Instance.IsAccessoryAttached(GetHeadsetType());
            if (bResult == false)
            {
                // Not attached: show the driver-check mask and skip both the wait and the driver
                // init.
                var audioObserver = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals("DriverCheckMask")).MaskText;
                audioObserver.MenuVisibility = true;
                return bResult;
            }

            //Sometimes headset device state in HKEY_CURRENT_USER\Software\Microsoft\DeviceAccess
            //is not ready when DeviceModel knows it's available.
            //This delay can make sure that HKEY_CURRENT_USER\Software\Microsoft\DeviceAccess is ready when this check is called
            Thread.Sleep(800);
            bResult = _audioLabModel.InitializeHeadsetDriver();
            // Isst overwrite: leave the mask as it is, show the warning and still register the
            // endpoint volume callbacks, but skip GetGUIValueFromDriver.
            if (bResult == false && _audioLabModel.IsOverwrittenByIsstDriver())
            {
                IsWarningVisible = true;
                IsOverwrittenByIsst = true;
                InitializeWinAudioControl();
                return bResult;
            }

            else if (bResult == false)
            {
                var audioObserver = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals("DriverCheckMask")).MaskText;
                audioObserver.MenuVisibility = true;
                return bResult;
            }
            else
            {
                // Success hides the mask; callbacks are then registered before slider, feature and
                // EQ values are read from the driver.
                var audioObserver = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals("DriverCheckMask")).MaskText;
                audioObserver.MenuVisibility = false;
            }
            InitializeWinAudioControl();
            GetGUIValueFromDriver();
            return bResult;
        }

        /// <summary>
        /// Callbacks are added after the base set-up, and UnintializeWinAudioControl removes them
        /// before the base tear-down, mirroring this order.
        /// </summary>
        protected override void InitializeWinAudioControl()
        {
            base.InitializeWinAudioControl();
            _audioLabModel.AudioDeviceControl.RegisterSpeakerVolumeCallBack(OnSpeakerVolumeCallBack);
            _audioLabModel.AudioDeviceControl.RegisterMicrophoneVolumeCallBack(OnMicrophoneVolumeCallBack);
        }

        protected override void UnintializeWinAudioControl()
        {
            _audioLabModel.AudioDeviceControl.UnRegisterSpeakerVolumeCallBack(OnSpeakerVolumeCallBack);
            _audioLabModel.AudioDeviceControl.UnRegisterMicrophoneVolumeCallBack(OnMicrophoneVolumeCallBack);
            base.UnintializeWinAudioControl();
        }

        /// <summary>
        /// A single mic slider; the mic callback and GetGUIValueFromDriver rely on it being at
        /// index 0.
        /// </summary>
        protected override ObservableCollection<AudioSliderModel> GetAudioLevelCollection()
        {
            return new ObservableCollection<AudioSliderModel>
            {
                GetAudioLevelSliderControl(Resources.Text_Mic,
                "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/icon_mic@3x.png",
                string.Empty, string.Empty, TitleString.None)
            };
        }

        protected override void GetGUIValueFromDriver()
        {
            // Render flow fills the headphone slider, capture flow the mic slider, and eAll both.
            // Volumes are floored here, so 0.756 gives "75", unlike the rounding in
            // SetGUIAudioVolume.
            if (_audioDataFlow == AudioDataFlow.eRender || _audioDataFlow == AudioDataFlow.eAll)
            {
                (HeadPhone.AudioSlider as AudioSliderItem).SliderValue = System.Math.Floor(_audioLabModel.AudioDeviceControl.GetSpeakerVolumeValue() * 100).ToString();
                HeadPhone.SliderBottomButton.MenuChecked = !_audioLabModel.AudioDeviceControl.GetSpeakerIsMuted();
                GetAudioLevelButtonStatus(HeadPhone.SliderTopText.TitleText.MenuName);
            }

            if (_audioDataFlow == AudioDataFlow.eCapture || _audioDataFlow == AudioDataFlow.eAll)
            {
                (AudioLevelCollection[0].AudioSlider as AudioSliderItem).SliderValue = System.Math.Floor(_audioLabModel.AudioDeviceControl.GetMicrophoneVolumeValue() * 100).ToString();
                AudioLevelCollection[0].SliderBottomButton.MenuChecked = !_audioLabModel.AudioDeviceControl.GetMicrophoneIsMuted();
                GetAudioLevelButtonStatus(AudioLevelCollection[0].SliderTopText.TitleText.MenuName);
            }

            GetSpeakerFeatureValues();

            // EQ bands are refreshed only when a preset is selected; its DataObject is cast to
            // AudioEQModel.
            if (AudioPresetList.OMENSelectedItem != null)
            {
                var eqData = (AudioPresetList.OMENSelectedItem.DataObject as Core.Model.DataStructure.Modules.AudioDevice.Structs.AudioEQModel);
                SetAudioBandsCollectionValue(eqData);
            }
        }

        /// <summary>
        /// Acts only once the headset is no longer attached, and the base handler is not called;
        /// arrival goes through OnAudioDeviceStateChange instead. Unsaved EQ changes are settled as
        /// a selection change through the Continue action before the mask is hidden.
        /// </summary>
        protected override void DeviceChangeEventHandler(Core.Common.DeviceChangeEventObject obj)
        {
            if (DeviceModel.Instance.IsAccessoryAttached(GetHeadsetType()) == false)
            {
                if (_isEQDataChanged)
                {
                    _isEQDataChanged = false;
                    _navigateState = NavigateState.SelectionChange;
                    OnLeaveMaskButtonClick(Resources.Test_Continue);
                }
                var audioObserver = MaskPageCollection.FirstOrDefault(x => x.MaskText.MenuData.Equals("DriverCheckMask")).MaskText;
                audioObserver.MenuVisibility = false;
            }
        }

        /// <summary>
        /// GetAudioLevelButtonStatus returns the slider model for the clicked title, and its
        /// MenuChecked is passed straight to the mute setter. Titles other than the headphone and
        /// mic texts do nothing.
        /// </summary>
        protected override void OnAudioLevelButtonClick(string obj)
        {
            var audioResult = GetAudioLevelButtonStatus(obj);
            if (obj.Equals(Resources.Text_Headphone))
            {
                _audioLabModel.AudioDeviceControl.SetSpeakerMute(audioResult.SliderBottomButton.MenuChecked);
            }
            else if (obj.Equals(Resources.Text_Mic))
            {
                _audioLabModel.AudioDeviceControl.SetMicrophoneMute(audioResult.SliderBottomButton.MenuChecked);
            }
        }

        protected override void SetupDeviceChange()
        {
            base.SetupDeviceChange();
            // Adds the endpoint state callback on top of the base device-change set-up; this
            // callback is what triggers InitializeHeadsetDriver on arrival.
            _audioLabModel.AudioDeviceControl.RegisterAudioDeviceStateCallBack(OnAudioDeviceStateChange);
        }

        protected override string GetGAModuleName()
        {
            return GaConstants.AccessoryHeadsetSombraModuleName;
        }

        public bool IsWarningVisible
        {
            get { return _isWarningVisible; }
            set
            {
                SetProperty(ref _isWarningVisible, value);
            }
        }

        /// <summary>
        /// Set together with IsWarningVisible when the Isst driver is detected; closing the warning
        /// does not reset it.
        /// </summary>
        public bool IsOverwrittenByIsst
        {
            get { return _isOverwrittenByIsst; }
            set
            {
                SetProperty(ref _isOverwrittenByIsst, value);
            }
        }

        public DelegateCommand CloseWarningCommand
        {
            get
            {
                // Created on first read and cached for later reads.
                return _closeWarningCommand ?? (_closeWarningCommand = new DelegateCommand(CloseWarningClick));
            }
        }

        private void CloseWarningClick()
        {
            IsWarningVisible = false;
        }
    }
}
