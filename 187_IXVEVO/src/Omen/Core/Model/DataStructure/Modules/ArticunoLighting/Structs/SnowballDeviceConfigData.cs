/*
 * Serializable holder of one Snowball device's configuration: port number, device ID, LED count,
 * rotation, identify flag, event and device type. No property checks its value, so any int,
 * including zero or negative, is stored as given.
 */
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;
using System;

namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs
{
    [Serializable]
    public class SnowballDeviceConfigData
    {
        private int _portNumber;
        private int _deviceID;
        private int _ledNumber;
        private int _deviceType;

        public int PortNumber { get => _portNumber; set => _portNumber = value; }
        public int DeviceID { get => _deviceID; set => _deviceID = value; }
        public int LEDNumber { get => _ledNumber; set => _ledNumber = value; }
        public int Rotate { get; set; }
        public bool DoIdentify { get; set; }
        public SnowballEvent SnowballEvent { get; set; }
        public int DeviceType { get => _deviceType; set => _deviceType = value; }
    }
}
