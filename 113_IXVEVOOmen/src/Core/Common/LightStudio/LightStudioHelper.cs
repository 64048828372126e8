using IXVEVO.Omen.Core.Common.Storage;
using Microsoft.Win32;
using System;
using System.Diagnostics;

namespace IXVEVO.Omen.Core.Common.LightStudio
{
    /// <summary>
    /// Tells whether a lighting device is handed over to OMEN Light Studio. The hand-over is kept in
    /// the LightStudioDisableList of the publisher shared config, which both applications read.
    /// </summary>
    public class LightStudioHelper
    {
        private const string LIGHTSTUDIO_PROTOCOL = "omenlightstudio";
        private readonly string _lightingType;

        public LightStudioHelper(string lightingType, Action callback)
        {
            _lightingType = lightingType;
            if (callback != null)
            {
                PublisherStorage.RegisterContentChangedEvent(callback);
            }
        }

        /// <summary>
        /// Installed means the Light Studio launch protocol is registered.
        /// </summary>
        public bool IsLightStudioInstalled
        {
            get
            {
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(LIGHTSTUDIO_PROTOCOL))
                {
                    return key != null;
                }
            }
        }

        public bool IsLightStudioItem
        {
            get
            {
                var data = PublisherStorage.Read();
                return data != null && data.LightStudioDisableList.Contains(_lightingType);
            }
        }

        public void AddLightStudioItem()
        {
            var data = PublisherStorage.Read() ?? new Storage.Struct.PublisherSharedData();
            if (!data.LightStudioDisableList.Contains(_lightingType))
            {
                data.LightStudioDisableList.Add(_lightingType);
                PublisherStorage.Write(data);
            }
        }

        public void RemoveLightStudioItem()
        {
            var data = PublisherStorage.Read();
            if (data != null && data.LightStudioDisableList.Remove(_lightingType))
            {
                PublisherStorage.Write(data);
            }
        }

        /// <summary>
        /// Returns an empty string on success, else the error message.
        /// </summary>
        public static string LaunchLightStudio()
        {
            try
            {
                Process.Start(new ProcessStartInfo(LIGHTSTUDIO_PROTOCOL + ":") { UseShellExecute = true });
                return string.Empty;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
    }
}
