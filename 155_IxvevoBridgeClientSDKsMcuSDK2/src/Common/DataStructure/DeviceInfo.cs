namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure
{
    /// <summary>
    /// Raw fields of the device-info reply. Which fields are filled depends on the device ID
    /// (byte 8 of the reply); the rest keep their defaults.
    /// </summary>
    public class DeviceInfo
    {
        public byte[] _firmwareVer;
        public byte[] _deviceID;
        public byte _profileNo;

        // Keyboard
        public byte _languageCode;
        public byte _effectCode;
        public byte _brightness;

        // Wireless dongle
        public byte[] _dongo_USB_firmwareVer;
        public byte[] _dongo_RF_firmwareVer;

        // Mouse
        public byte _logoEffect;
        public byte _wheelEffect;
        public byte _reportRateLevel;
        public byte _resolutionLevel;
        public byte _liftCutOffLevel;
        public bool _mouseMoveOffLight;
        public bool _ledBatteryIndicate;

        // Headset
        public byte _eqBandCount;
    }
}
