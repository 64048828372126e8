/*
 * Runs the Zazu headset audio lab page and is the base of the Pharah page. It ties a hardware EQ
 * mode to the EQ on/off slider and lists two features, surround at index 0 and ENC at index 1. The
 * ENC state is read from the driver when page values load and again after each speaker-feature
 * callback.
 */
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Enums;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Interfaces;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.AudioControlLib.Enums;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Properties;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Structures;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;
using System.Collections.ObjectModel;
using System.Windows;
using IXVEVO.Omen.AccessoryMonitorAudioModule.Enums;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.ViewModels
{
    public class AccessoryHeadsetZazuAudioLabControlViewModel : AccessoryHeadsetAudioLabControlViewModel
    {
        public AccessoryHeadsetZazuAudioLabControlViewModel(IAccessoryHeadsetAudioLabControlModel AccModel, IAnalyticsService analyticsService) : base(AccModel, analyticsService)
        {
        }

        /// <summary>
        /// After the base initialization, an EQ on/off slider already at "1" is sent to the
        /// hardware as Flat; at any other value the hardware mode is not touched here.
        /// </summary>
        public override bool SetDriverInitialize()
        {
            bool bResult = base.SetDriverInitialize();

            // Compares the slider's text, so only the exact string "1" matches.
            if ((EQONOFFControl.MiddleSlider as AudioSliderItem).SliderValue.Equals("1"))
            {
                _audioLabModel.SetHWEQMode(HeadsetHWEQMode.Flat);
            }
            return bResult;
        }

        /// <summary>
        /// GetMicFeatureValues reads the ENC entry by position, so this order (surround, then ENC)
        /// must be kept.
        /// </summary>
        protected override ObservableCollection<AudioFeatureModel> GetAudioFeatureCollection()
        {
            return new ObservableCollection<AudioFeatureModel>
            {
                GetAudioFeatureControl(Resources.Text_7_1_Surround_Sound,
                Resources.Text_tip_surround,
                TitleString.Surround,
                GetListPNGFilePath("/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/images/Surround/Icon_3D Surround Sound_{0}.png", 450),
                "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/icon_surround sound_off@3x.png"),
                GetAudioFeatureControl(Resources.Text_ENC,
                Resources.Text_tip_ENC,
                TitleString.ENC,
                GetListPNGFilePath("/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/images/ENC/Icon_Environmental Noise Cancellation_{0}.png", 300),
                "/IXVEVO.Omen.AccessoryHeadsetAudioLabModule;component/Assets/icon_noise cancellation_off@3x.png"),
            };
        }

        protected override void GetGUIValueFromDriver()
        {
            base.GetGUIValueFromDriver();
            // The base fills volume, speaker features and EQ; ENC is read afterwards.
            GetMicFeatureValues();
        }

        protected override void OnSpeakerFeatureCallBack()
        {
            base.OnSpeakerFeatureCallBack();
            // Runs on the UI dispatcher after the base callback. It is dropped when DriverValue
            // ranks above DriverCallBack; otherwise DriverValue reads DriverCallBack for 20 ms
            // while the ENC state is refreshed.
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                if (_audioLabModel.DriverValue > DriverValueStatus.DriverCallBack)
                {
                    return;
                }

                _audioLabModel.DriverValue = DriverValueStatus.DriverCallBack;
                GetMicFeatureValues();
                System.Threading.Thread.Sleep(20);
                _audioLabModel.DriverValue = DriverValueStatus.Default;

            }));
        }

        /// <summary>
        /// ENC enabled shows its feature image and sets its slider to "1"; disabled hides the image
        /// and sets "0".
        /// </summary>
        private void GetMicFeatureValues()
        {
            AudioFeatureCollection[1].FeatureImage.MenuVisibility = _audioLabModel.GetMicFeatureEnable(MicrophoneFeatures.EnvironmentalNoiseCancellation);
            if (AudioFeatureCollection[1].FeatureImage.MenuVisibility == true)
            {
                (AudioFeatureCollection[1].FeatureButtons.MiddleSlider as AudioSliderItem).SliderValue = "1";
            }
            else
            {
                (AudioFeatureCollection[1].FeatureButtons.MiddleSlider as AudioSliderItem).SliderValue = "0";
            }
        }

        protected override void SetHeadsetHIDInfo()
        {
            _audioDataFlow = AudioDataFlow.eAll;
            _audioLabModel.SetHeadsetHIDInfo(new HeadsetInformation { HeadsetType = OMENHeadsets.OMEN_ACCESSORY_HP_ZAZU, PID = 0x3241, VID = 0x03F0, HIDIndex = -1 });
        }

        /// <summary>
        /// The source's MenuName must parse as a TitleString, and only EQ_ONOFF reacts. A new value
        /// of 1 selects Flat, and any other value, such as 0, selects Default.
        /// </summary>
        protected override void OnSliderValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            base.OnSliderValueChanged(obj);
            TitleString titleEnum;
            if (System.Enum.TryParse(((obj.Source as FrameworkElement).DataContext as AudioSliderItem).MenuName, out titleEnum))
            {
                if (titleEnum == TitleString.EQ_ONOFF)
                {
                    HeadsetHWEQMode eqMode = HeadsetHWEQMode.Default;
                    if (obj.NewValue == 1)
                    {
                        eqMode = HeadsetHWEQMode.Flat;
                    }
                    _audioLabModel.SetHWEQMode(eqMode);
                }
            }
        }

        protected override string GetGAModuleName()
        {
            return GaConstants.AccessoryHeadsetAudioLabZazuModuleName;
        }
    }
}
