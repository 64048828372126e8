/*
 * Adapts the Sombra page to the Viper speaker: render flow only, no mic slider, no feature list,
 * and a headphone slider retitled Speaker. Its speaker feature step only mirrors the driver's
 * equalizer state onto the EQ on/off slider, and analytics report it under the speaker category.
 */
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.AudioControlLib.Enums;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Interfaces;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Structures;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.ViewModels
{
    public class AccessorySpeakerViperAudioLabControlViewModel : AccessoryHeadsetSombraAudioLabControlViewModel
    {
       public AccessorySpeakerViperAudioLabControlViewModel(IAccessoryHeadsetAudioLabControlModel AccModel, IAnalyticsService analyticsService) : base(AccModel, analyticsService)
        {
            HeadPhone.SliderTopText.TitleText.MenuName = "Speaker";
        }

        protected override void SetHeadsetHIDInfo()
        {
            // eRender makes the inherited GetGUIValueFromDriver fill only the headphone slider and
            // skip the mic slider, which does not exist here.
            _audioDataFlow = AudioDataFlow.eRender;
            // With the Viper type, the inherited OnAudioDeviceStateChange initializes on any
            // active matching endpoint and skips the jack subtype check.
            _audioLabModel.SetHeadsetHIDInfo(new HeadsetInformation { HeadsetType = OMENHeadsets.OMEN_ACCESSORY_HP_VIPER, PID = 0x3E41, VID = 0x03f0, HIDIndex = -1 });
        }

        protected override ObservableCollection<AudioSliderModel> GetAudioLevelCollection()
        {
            return new ObservableCollection<AudioSliderModel>();

        }

        protected override ObservableCollection<AudioFeatureModel> GetAudioFeatureCollection()
        {
            return new ObservableCollection<AudioFeatureModel>();
        }

        /// <summary>
        /// Replaces the base feature reading: an enabled equalizer sets the EQ on/off slider to
        /// "1", otherwise it is set to "0".
        /// </summary>
        protected override void GetSpeakerFeatureValues()
        {
            string SliderValue = "0";
            if (_audioLabModel.GetAudioFeatureEnabled(SpeakerFeatures.Equalizer))
            {
                SliderValue = "1";
            }
            (EQONOFFControl.MiddleSlider as AudioSliderItem).SliderValue = SliderValue;
        }

        protected override string GetGAModuleName()
        {
            return GaConstants.AccessorySpeakerViperModuleName;
        }

        protected override string GetGACategoryName()
        {
            return GaConstants.CategorySpeaker;
        }
    }
}
