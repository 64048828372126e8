using System;
using System.Linq;
using System.Timers;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.AudioControlLib.CallBacks;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.AudioControlLib.Enums;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.AudioControlLib.Structures;
using IXVEVO.Omen.Core.Common.Extensions;
using NAudio.CoreAudioApi;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.AudioControlLib
{
    /// <summary>
    /// Windows audio endpoints of one headset (found by its USB VID and PID): volume, mute, peak
    /// meters and endpoint state changes, through the Windows Core Audio API.
    /// </summary>
    public class AudioDeviceControl
    {
        private const int PEEK_METER_INTERVAL = 100;

        private MMDeviceEnumerator _enumerator;
        private MMDeviceNotificationClient _notificationClient;
        private MMDevice _speaker;
        private MMDevice _microphone;
        private string _pid = string.Empty;
        private string _vid = string.Empty;
        private Timer _peekMeterTimer;

        private AudioPeekMeterCallBack _speakerPeekMeterCallBack;
        private AudioPeekMeterCallBack _microphonePeekMeterCallBack;
        private AudioVolumeCallBack _speakerVolumeCallBack;
        private AudioVolumeCallBack _microphoneVolumeCallBack;
        private AudioDeviceStateCallBack _deviceStateCallBack;

        /// <summary>
        /// Opens the active endpoints of the headset for the given direction(s). pid and vid are
        /// the 4-digit hex strings of the USB ids.
        /// </summary>
        public void InitializeAudioControls(AudioDataFlow dataFlow, string pid, string vid)
        {
            UnInitializeAudioControls();
            _pid = pid ?? string.Empty;
            _vid = vid ?? string.Empty;
            try
            {
                _enumerator = new MMDeviceEnumerator();
                if (dataFlow == AudioDataFlow.eRender || dataFlow == AudioDataFlow.eAll)
                {
                    _speaker = FindDevice(DataFlow.Render);
                    if (_speaker != null)
                        _speaker.AudioEndpointVolume.OnVolumeNotification += OnSpeakerVolumeNotification;
                }
                if (dataFlow == AudioDataFlow.eCapture || dataFlow == AudioDataFlow.eAll)
                {
                    _microphone = FindDevice(DataFlow.Capture);
                    if (_microphone != null)
                        _microphone.AudioEndpointVolume.OnVolumeNotification += OnMicrophoneVolumeNotification;
                }
                // Endpoint state changes arrive on the thread that opened the controls.
                _notificationClient = _enumerator.CreateNotificationClient(true);
                _notificationClient.DeviceStateChanged += OnDeviceStateChanged;

                _peekMeterTimer = new Timer(PEEK_METER_INTERVAL);
                _peekMeterTimer.Elapsed += OnPeekMeterTimer;
                _peekMeterTimer.Start();
            }
            catch (Exception ex)
            {
                this.LogError($"AudioDeviceControl InitializeAudioControls: {ex.Message}");
            }
        }

        public void UnInitializeAudioControls()
        {
            try
            {
                if (_peekMeterTimer != null)
                {
                    _peekMeterTimer.Stop();
                    _peekMeterTimer.Elapsed -= OnPeekMeterTimer;
                    _peekMeterTimer.Dispose();
                    _peekMeterTimer = null;
                }
                if (_speaker != null)
                {
                    _speaker.AudioEndpointVolume.OnVolumeNotification -= OnSpeakerVolumeNotification;
                    _speaker.Dispose();
                    _speaker = null;
                }
                if (_microphone != null)
                {
                    _microphone.AudioEndpointVolume.OnVolumeNotification -= OnMicrophoneVolumeNotification;
                    _microphone.Dispose();
                    _microphone = null;
                }
                if (_enumerator != null)
                {
                    if (_notificationClient != null)
                    {
                        _notificationClient.DeviceStateChanged -= OnDeviceStateChanged;
                        _notificationClient.Dispose();
                        _notificationClient = null;
                    }
                    _enumerator.Dispose();
                    _enumerator = null;
                }
            }
            catch (Exception ex)
            {
                this.LogError($"AudioDeviceControl UnInitializeAudioControls: {ex.Message}");
            }
        }

        public void RegisterSpeakerPeekMeterCallBack(AudioPeekMeterCallBack callBack) => _speakerPeekMeterCallBack += callBack;
        public void UnRegisterSpeakerPeekMeterCallBack(AudioPeekMeterCallBack callBack) => _speakerPeekMeterCallBack -= callBack;
        public void RegisterMicrophonePeekMeterCallBack(AudioPeekMeterCallBack callBack) => _microphonePeekMeterCallBack += callBack;
        public void UnRegisterMicrophonePeekMeterCallBack(AudioPeekMeterCallBack callBack) => _microphonePeekMeterCallBack -= callBack;
        public void RegisterSpeakerVolumeCallBack(AudioVolumeCallBack callBack) => _speakerVolumeCallBack += callBack;
        public void UnRegisterSpeakerVolumeCallBack(AudioVolumeCallBack callBack) => _speakerVolumeCallBack -= callBack;
        public void RegisterMicrophoneVolumeCallBack(AudioVolumeCallBack callBack) => _microphoneVolumeCallBack += callBack;
        public void UnRegisterMicrophoneVolumeCallBack(AudioVolumeCallBack callBack) => _microphoneVolumeCallBack -= callBack;
        public void RegisterAudioDeviceStateCallBack(AudioDeviceStateCallBack callBack) => _deviceStateCallBack += callBack;

        /// <summary>
        /// Speaker volume 0..1; 0 when the endpoint is not open.
        /// </summary>
        public float GetSpeakerVolumeValue() => _speaker?.AudioEndpointVolume.MasterVolumeLevelScalar ?? 0f;

        public float GetMicrophoneVolumeValue() => _microphone?.AudioEndpointVolume.MasterVolumeLevelScalar ?? 0f;

        public bool GetSpeakerIsMuted() => _speaker?.AudioEndpointVolume.Mute ?? false;

        public bool GetMicrophoneIsMuted() => _microphone?.AudioEndpointVolume.Mute ?? false;

        public void SetSpeakerMute(bool isMuted)
        {
            if (_speaker != null) _speaker.AudioEndpointVolume.Mute = isMuted;
        }

        public void SetMicrophoneMute(bool isMuted)
        {
            if (_microphone != null) _microphone.AudioEndpointVolume.Mute = isMuted;
        }

        /// <summary>
        /// The first active endpoint of the direction whose hardware id names the headset's VID
        /// and PID.
        /// </summary>
        private MMDevice FindDevice(DataFlow flow)
        {
            return _enumerator.EnumerateAudioEndPoints(flow, DeviceState.Active)
                .FirstOrDefault(d => IsHeadsetHardwareId(GetHardwareId(d)));
        }

        private bool IsHeadsetHardwareId(string hardwareId)
        {
            return !string.IsNullOrEmpty(hardwareId)
                && hardwareId.IndexOf("VID_" + _vid, StringComparison.OrdinalIgnoreCase) >= 0
                && hardwareId.IndexOf("PID_" + _pid, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Id of the device that the endpoint's connector leads to (for USB audio it holds
        /// "vid_XXXX&amp;pid_XXXX"); empty when it cannot be read.
        /// </summary>
        private static string GetHardwareId(MMDevice device)
        {
            try
            {
                var topology = device.DeviceTopology;
                for (uint i = 0; i < topology.ConnectorCount; i++)
                {
                    var id = topology.GetConnector(i).ConnectedToDeviceId;
                    if (!string.IsNullOrEmpty(id)) return id;
                }
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }

        private static string GetJackSubType(MMDevice device)
        {
            try
            {
                if (device.Properties.Contains(PropertyKeys.PKEY_AudioEndpoint_JackSubType))
                    return device.Properties[PropertyKeys.PKEY_AudioEndpoint_JackSubType].Value?.ToString();
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }

        private void OnPeekMeterTimer(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (_speaker != null) _speakerPeekMeterCallBack?.Invoke(AudioDataFlow.eRender, _speaker.AudioMeterInformation.MasterPeakValue);
                if (_microphone != null) _microphonePeekMeterCallBack?.Invoke(AudioDataFlow.eCapture, _microphone.AudioMeterInformation.MasterPeakValue);
            }
            catch (Exception ex)
            {
                this.LogError($"AudioDeviceControl peek meter: {ex.Message}");
            }
        }

        private void OnSpeakerVolumeNotification(NAudio.CoreAudioApi.AudioVolumeNotificationData data)
        {
            _speakerVolumeCallBack?.Invoke(new Structures.AudioVolumeNotificationData { MasterVolume = data.MasterVolume, Muted = data.Muted });
        }

        private void OnMicrophoneVolumeNotification(NAudio.CoreAudioApi.AudioVolumeNotificationData data)
        {
            _microphoneVolumeCallBack?.Invoke(new Structures.AudioVolumeNotificationData { MasterVolume = data.MasterVolume, Muted = data.Muted });
        }

        #region Endpoint notifications

        private void OnDeviceStateChanged(object sender, DeviceStateChangedEventArgs e)
        {
            string deviceId = e.DeviceId;
            DeviceState newState = e.NewState;
            if (_deviceStateCallBack == null || _enumerator == null) return;
            try
            {
                var device = _enumerator.GetDevice(deviceId);
                _deviceStateCallBack(new AudioDeviceChangeData
                {
                    PKEY_AudioEndpoint_HWID = GetHardwareId(device),
                    PKEY_AudioEndpoint_JackSubType = GetJackSubType(device),
                    DeviceState = (AudioDeviceState)(int)newState
                });
            }
            catch (Exception ex)
            {
                this.LogError($"AudioDeviceControl OnDeviceStateChanged: {ex.Message}");
            }
        }

        #endregion
    }
}
