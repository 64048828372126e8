using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;
using IXVEVO.Omen.AccessoryHeadsetSettingsModule.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStrucutre.Audio;

namespace IXVEVO.Omen.AccessoryHeadsetSettingsModule.Models
{
    /// <summary>
    /// Accessory Headset Settings interface
    /// </summary>
    public interface IAccessoryHeadsetSettingsControlModel
    {
        /// <summary>
        /// Gets or set the audio param data
        /// </summary>
        AudioParameterData AudioParamData { get; set; }

        /// <summary>
        /// Initialize the headset information
        /// </summary>
        /// <param name="headsetInfo"></param>
        /// <returns></returns>
        BoomMicHIDData InitializeHeadsetInfo(HeadsetInformation headsetInfo);

        /// <summary>
        /// Set the Headset settings
        /// </summary>
        /// <param name="setting"></param>
        /// <param name="value"></param>
        Task SetHeadsetMicAsync(HeadsetSettings setting, bool value);

        /// <summary>
        /// Reset the Headset settings
        /// </summary>

        void ResetHeadsetMicAsync();
    }
}
