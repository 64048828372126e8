using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.BridaRia.Communications
{
    /// <summary>
    /// One shared monitor as one PC sees it. It travels to the other PC as JSON
    /// (CONNECT_DISPLAY_DATA_SYNC), so both sides can match the monitor by product and serial number.
    /// </summary>
    [Serializable]
    public class ConnectionInfo
    {
        public DisplayProductEnum Display { get; set; }
        public string SerialNumber { get; set; }
        public bool IsConnected { get; set; }
        public bool IsHost { get; set; }
        public InputSourceTypes HostInputType { get; set; } = InputSourceTypes.Unknown;
        public InputSourceTypes SlaveInputType { get; set; } = InputSourceTypes.Unknown;
        public string HostAppVersion { get; set; }
        public string SlaveAppVersion { get; set; }

        /// <summary>Both PCs run the same helper version.</summary>
        public bool IsAppVersionMatch()
        {
            return HostAppVersion == SlaveAppVersion;
        }

        /// <summary>Deep copy through a JSON round-trip.</summary>
        public ConnectionInfo Clone()
        {
            return JsonConvert.DeserializeObject<ConnectionInfo>(JsonConvert.SerializeObject(this));
        }
    }
}
