using System;
using IXVEVO.Omen.Core.Common.Storage;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    /// <summary>
    /// Virtual audio settings in the registry (under the broadcast module's key): the speaker and
    /// microphone behind the virtual device, the '|'-joined lists of devices used before, the
    /// noise and room echo removal switches with their intensities (0-100), and whether the
    /// device-selected toast was shown. Missing values read as empty, false or 0.
    /// </summary>
    public class AudioStorageDataHelper
    {
        private const string AudioRootGlobalFullPath = "SOFTWARE\\IXVEVO\\OMEN Ally\\OmenBroadcast";

        private readonly IStorage _storage = new RegistryStorage(AudioRootGlobalFullPath);

        private static AudioStorageDataHelper _instance;
        public static AudioStorageDataHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AudioStorageDataHelper();
                }
                return _instance;
            }
        }

        public string Speaker
        {
            get { return GetString(nameof(Speaker)); }
            set { _storage.SetValue(nameof(Speaker), value ?? string.Empty); }
        }

        public string Microphone
        {
            get { return GetString(nameof(Microphone)); }
            set { _storage.SetValue(nameof(Microphone), value ?? string.Empty); }
        }

        public string SpeakerCache
        {
            get { return GetString(nameof(SpeakerCache)); }
            set { _storage.SetValue(nameof(SpeakerCache), value ?? string.Empty); }
        }

        public string MicrophoneCache
        {
            get { return GetString(nameof(MicrophoneCache)); }
            set { _storage.SetValue(nameof(MicrophoneCache), value ?? string.Empty); }
        }

        public bool SpeakerNoiseRemovalEffect
        {
            get { return GetInt("SpeakerNoiseRemovalOnOff") != 0; }
            set { _storage.SetValue("SpeakerNoiseRemovalOnOff", value ? 1 : 0); }
        }

        public bool SpeakerRoomEchoRemovalEffect
        {
            get { return GetInt("SpeakerRoomEchoRemovalOnOff") != 0; }
            set { _storage.SetValue("SpeakerRoomEchoRemovalOnOff", value ? 1 : 0); }
        }

        public bool MicrophoneNoiseRemovalEffect
        {
            get { return GetInt("MicrophoneNoiseRemovalOnOff") != 0; }
            set { _storage.SetValue("MicrophoneNoiseRemovalOnOff", value ? 1 : 0); }
        }

        public bool MicrophoneRoomEchoRemovalEffect
        {
            get { return GetInt("MicrophoneRoomEchoRemovalOnOff") != 0; }
            set { _storage.SetValue("MicrophoneRoomEchoRemovalOnOff", value ? 1 : 0); }
        }

        public int SpeakerNoiseRemovalIntensity
        {
            get { return GetInt("SpeakerNoiseRemovalStrengthValue"); }
            set { _storage.SetValue("SpeakerNoiseRemovalStrengthValue", value); }
        }

        public int SpeakerRoomEchoRemovalIntensity
        {
            get { return GetInt("SpeakerRoomEchoRemovalStrengthValue"); }
            set { _storage.SetValue("SpeakerRoomEchoRemovalStrengthValue", value); }
        }

        public int MicrophoneNoiseRemovalIntensity
        {
            get { return GetInt("MicrophoneNoiseRemovalStrengthValue"); }
            set { _storage.SetValue("MicrophoneNoiseRemovalStrengthValue", value); }
        }

        public int MicrophoneRoomEchoRemovalIntensity
        {
            get { return GetInt("MicrophoneRoomEchoRemovalStrengthValue"); }
            set { _storage.SetValue("MicrophoneRoomEchoRemovalStrengthValue", value); }
        }

        public bool SelectedToast
        {
            get { return GetInt(nameof(SelectedToast)) != 0; }
            set { _storage.SetValue(nameof(SelectedToast), value ? 1 : 0); }
        }

        private string GetString(string key)
        {
            return _storage.GetValue(key) as string ?? string.Empty;
        }

        private int GetInt(string key)
        {
            object value = _storage.GetValue(key);
            return value != null && int.TryParse(value.ToString(), out int result) ? result : 0;
        }
    }
}
