/*
 * Reads and writes three on/off audio flags, and the flag name decides which of two stores holds
 * each one. The EQ flag lives in a per-profile store, while noise cancelling and the mic beep live
 * in a registry store shared by all profiles. Both stores come from the headset type through
 * GetStoragePath. The name-to-store table appears in both the load and the save method, so the two
 * must change together.
 */
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStrucutre.Audio;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using System;
using System.Linq;

namespace IXVEVO.Omen.Core.UI.Common.Models.AudioDevice
{
    public class AudioDeviceStorageHelper
    {
        /// <summary>
        /// Holds the EQ flag. It is either passed in by the caller or built by ProfileFactory from
        /// the short storage name.
        /// </summary>
        private IStorage _profileStorage;
        /// <summary>
        /// Registry store at the full path for the headset type; it holds the noise-cancelling and
        /// mic-beep flags.
        /// </summary>
        private IStorage _globalStorage;

        public AudioDeviceStorageHelper(OMENHeadsets headsetType, IStorage profileStorage)
        {
            _profileStorage = profileStorage;
            _globalStorage = new RegistryStorage(GetStoragePath(headsetType, false));
        }

        public AudioDeviceStorageHelper(OMENHeadsets headsetType)
        {
            _profileStorage = ProfileFactory.CreateProfileStorage(GetStoragePath(headsetType), null);
            _globalStorage = new RegistryStorage(GetStoragePath(headsetType, false));
        }

        /// <summary>
        /// Maps a headset type to its registry path, falling back to the AccHeadSet path for any
        /// type not listed. With supportProfile false the full path is returned; otherwise only its
        /// last segment is. For example, OMENSombra gives AccHeadsetSombra, which is the name the
        /// profile store is created with.
        /// </summary>
        public static string GetStoragePath(OMENHeadsets headsetType, bool supportProfile = true)
        {
            string storagepath = "SOFTWARE\\IXVEVO\\OMEN Ally\\AccHeadSet";
            switch (headsetType)
            {
                case OMENHeadsets.OMENMonarch:
                    storagepath = "SOFTWARE\\IXVEVO\\OMEN Ally\\AccHeadSetZazu";
                    break;
                case OMENHeadsets.OMENSombra:
                    storagepath = "SOFTWARE\\IXVEVO\\OMEN Ally\\AccHeadsetSombra";
                    break;
                case OMENHeadsets.OMENViper:
                    storagepath = "SOFTWARE\\IXVEVO\\OMEN Ally\\AccSpeakerViper";
                    break;
                case OMENHeadsets.OMENFoghorn:
                    storagepath = "SOFTWARE\\IXVEVO\\OMEN Ally\\AccHeadsetFoghorn";
                    break;
                case OMENHeadsets.OMENHeadsetCablePharah:
                    storagepath = "SOFTWARE\\IXVEVO\\OMEN Ally\\AccHeadsetPharah";
                    break;
                default:
                    break;
            }

            if (!supportProfile)
            {
                return storagepath;
            }

            string[] path = storagepath.Split('\\');
            string storagePath = path.Last();
            return storagePath;
        }

        public AudioParameterData LoadAudioParamFromStorage()
        {
            var data = new AudioParameterData
            {
                EQControlByOCC = this.LoadAudioDataFromStorage("EQOnOff"),
                ENC = this.LoadAudioDataFromStorage("ENCOnOff"),
                EnableMicBeep = this.LoadAudioDataFromStorage("MicBeepOnOff"),
            };
            return data;
        }

        /// <summary>
        /// Unknown names return false without touching any store. A missing value returns the
        /// per-flag default, so the mic beep reads as on until it is first saved. A stored value
        /// counts as on only when it converts to exactly 1, so a stored 2 reads as off.
        /// </summary>
        public bool LoadAudioDataFromStorage(string name)
        {
            IStorage storage = null;
            string path = null;
            bool defaultValue = false;
            switch (name)
            {
                case "EQOnOff":
                    storage = _profileStorage;
                    path = "AudioLab";
                    defaultValue = false;
                    break;
                case "ENCOnOff":
                    storage = _globalStorage;
                    path = "AudioLab";
                    defaultValue = false;
                    break;
                case "MicBeepOnOff":
                    storage = _globalStorage;
                    path = "Settings";
                    defaultValue = true;
                    break;
                default:
                    return false;
            }

            var storageValue = storage.GetValue(path, name);
            if (storageValue == null)
            {
                return defaultValue;
            }
            return Convert.ToInt32(storageValue) == 1;
        }

        public void SaveAudioParamToStorage(AudioParameterData data)
        {
            this.SaveAudioDataToStorage("EQOnOff", data.EQControlByOCC);
            this.SaveAudioDataToStorage("ENCOnOff", data.ENC);
            this.SaveAudioDataToStorage("MicBeepOnOff", data.EnableMicBeep);
        }

        /// <summary>
        /// Writes true as 1 and false as 0, matching the check in LoadAudioDataFromStorage. Unknown
        /// names are ignored.
        /// </summary>
        public void SaveAudioDataToStorage(string name, bool value)
        {
            IStorage storage = null;
            string path = null;
            switch (name)
            {
                case "EQOnOff":
                    storage = _profileStorage;
                    path = "AudioLab";
                    break;
                case "ENCOnOff":
                    storage = _globalStorage;
                    path = "AudioLab";
                    break;
                case "MicBeepOnOff":
                    storage = _globalStorage;
                    path = "Settings";
                    break;
                default:
                    return;
            }

            storage.SetValue(path, name, Convert.ToInt32(value));
        }
    }
}
