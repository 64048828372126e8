using NAudio.CoreAudioApi;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.VirtualAudio.AudioUtility
{
    /// <summary>
    /// Audio endpoint look-up and default-endpoint switching over the Windows Core Audio API.
    /// </summary>
    public static class AudioDevices
    {
        /// <summary>Name part shared by the endpoints of the helper (virtual) audio device.</summary>
        public const string AUDIO_HELPER = "OMEN Cam & Voice";

        /// <summary>Stored speaker value meaning "follow the system default".</summary>
        public const string DEFAULT_SPEAKER = "Default Speaker";

        /// <summary>Stored microphone value meaning "follow the system default".</summary>
        public const string DEFAULT_MICROPHONE = "Default Microphone";

        public enum ERole
        {
            eConsole = 0,
            eMultimedia = 1,
            eCommunications = 2
        }

        /// <summary>
        /// IPolicyConfig (Windows 7 and later). The methods before SetDefaultEndpoint keep the
        /// vtable order; only SetDefaultEndpoint is called.
        /// </summary>
        [ComImport]
        [Guid("f8679f50-850a-41cf-9c72-430f290290c8")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IPolicyConfig
        {
            [PreserveSig] int GetMixFormat([MarshalAs(UnmanagedType.LPWStr)] string deviceId, out IntPtr format);
            [PreserveSig] int GetDeviceFormat([MarshalAs(UnmanagedType.LPWStr)] string deviceId, bool isDefault, out IntPtr format);
            [PreserveSig] int ResetDeviceFormat([MarshalAs(UnmanagedType.LPWStr)] string deviceId);
            [PreserveSig] int SetDeviceFormat([MarshalAs(UnmanagedType.LPWStr)] string deviceId, IntPtr endpointFormat, IntPtr mixFormat);
            [PreserveSig] int GetProcessingPeriod([MarshalAs(UnmanagedType.LPWStr)] string deviceId, bool isDefault, out long defaultPeriod, out long minimumPeriod);
            [PreserveSig] int SetProcessingPeriod([MarshalAs(UnmanagedType.LPWStr)] string deviceId, ref long period);
            [PreserveSig] int GetShareMode([MarshalAs(UnmanagedType.LPWStr)] string deviceId, IntPtr mode);
            [PreserveSig] int SetShareMode([MarshalAs(UnmanagedType.LPWStr)] string deviceId, IntPtr mode);
            [PreserveSig] int GetPropertyValue([MarshalAs(UnmanagedType.LPWStr)] string deviceId, IntPtr key, IntPtr value);
            [PreserveSig] int SetPropertyValue([MarshalAs(UnmanagedType.LPWStr)] string deviceId, IntPtr key, IntPtr value);
            [PreserveSig] int SetDefaultEndpoint([MarshalAs(UnmanagedType.LPWStr)] string deviceId, ERole role);
            [PreserveSig] int SetEndpointVisibility([MarshalAs(UnmanagedType.LPWStr)] string deviceId, bool visible);
        }

        [ComImport]
        [Guid("870af99c-171d-4f9e-af0d-e63df40c2bc9")]
        private class CPolicyConfigClient
        {
        }

        /// <summary>Returns the policy config COM object, or null when it cannot be created.</summary>
        public static IPolicyConfig GetAudioPolicyConfig()
        {
            try
            {
                return new CPolicyConfigClient() as IPolicyConfig;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static void GetDefaultRenderRoles(out MMDevice communications, out MMDevice console, out MMDevice multimedia)
        {
            GetDefaultRoles(DataFlow.Render, out communications, out console, out multimedia);
        }

        public static void GetDefaultCaptureRoles(out MMDevice communications, out MMDevice console, out MMDevice multimedia)
        {
            GetDefaultRoles(DataFlow.Capture, out communications, out console, out multimedia);
        }

        /// <summary>First active render endpoint whose friendly name contains (or, with exactMatch, equals) the name; null if none.</summary>
        public static MMDevice GetRenderDevice(string name, bool exactMatch = false)
        {
            return FindDevice(DataFlow.Render, name, exactMatch);
        }

        /// <summary>First active capture endpoint whose friendly name contains (or, with exactMatch, equals) the name; null if none.</summary>
        public static MMDevice GetCaptureDevice(string name, bool exactMatch = false)
        {
            return FindDevice(DataFlow.Capture, name, exactMatch);
        }

        /// <summary>Makes the endpoint the default for all three roles of its flow.</summary>
        public static bool SetDefaultAudioDevice(MMDevice device)
        {
            if (device == null)
            {
                return false;
            }

            var policyConfig = GetAudioPolicyConfig();
            if (policyConfig == null)
            {
                return false;
            }

            bool retVal = true;
            foreach (ERole role in new[] { ERole.eConsole, ERole.eMultimedia, ERole.eCommunications })
            {
                retVal &= policyConfig.SetDefaultEndpoint(device.ID, role) == 0;
            }
            return retVal;
        }

        /// <summary>The speakers that can be picked: the system default, then every active non-helper render endpoint.</summary>
        public static List<string> GetSupportedRenderDevices()
        {
            return GetSupportedDevices(DataFlow.Render, DEFAULT_SPEAKER);
        }

        /// <summary>The microphones that can be picked: the system default, then every active non-helper capture endpoint.</summary>
        public static List<string> GetSupportedCaptureDevices()
        {
            return GetSupportedDevices(DataFlow.Capture, DEFAULT_MICROPHONE);
        }

        private static List<string> GetSupportedDevices(DataFlow flow, string defaultName)
        {
            List<string> devices = new List<string> { defaultName };
            try
            {
                using var enumerator = new MMDeviceEnumerator();
                foreach (MMDevice device in enumerator.EnumerateAudioEndPoints(flow, DeviceState.Active))
                {
                    string name = device.FriendlyName;
                    if (!string.IsNullOrEmpty(name) && !name.Contains(AUDIO_HELPER) && !devices.Contains(name))
                    {
                        devices.Add(name);
                    }
                }
            }
            catch (Exception)
            {
                // No audio service or no endpoints: only the default entry is offered.
            }
            return devices;
        }

        private static MMDevice FindDevice(DataFlow flow, string name, bool exactMatch)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            try
            {
                using var enumerator = new MMDeviceEnumerator();
                foreach (MMDevice device in enumerator.EnumerateAudioEndPoints(flow, DeviceState.Active))
                {
                    string friendlyName = device.FriendlyName ?? string.Empty;
                    if (exactMatch ? friendlyName == name : friendlyName.Contains(name))
                    {
                        return device;
                    }
                }
            }
            catch (Exception)
            {
                // No audio service: no device.
            }
            return null;
        }

        private static void GetDefaultRoles(DataFlow flow, out MMDevice communications, out MMDevice console, out MMDevice multimedia)
        {
            communications = null;
            console = null;
            multimedia = null;
            try
            {
                using var enumerator = new MMDeviceEnumerator();
                communications = GetDefaultEndpoint(enumerator, flow, Role.Communications);
                console = GetDefaultEndpoint(enumerator, flow, Role.Console);
                multimedia = GetDefaultEndpoint(enumerator, flow, Role.Multimedia);
            }
            catch (Exception)
            {
                // No audio service: no defaults.
            }
        }

        private static MMDevice GetDefaultEndpoint(MMDeviceEnumerator enumerator, DataFlow flow, Role role)
        {
            try
            {
                return enumerator.GetDefaultAudioEndpoint(flow, role);
            }
            catch (COMException)
            {
                // E_NOTFOUND: this role has no default endpoint.
                return null;
            }
        }
    }
}
