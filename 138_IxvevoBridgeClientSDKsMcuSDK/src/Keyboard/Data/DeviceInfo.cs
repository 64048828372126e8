namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Data
{
    /// <summary>
    /// The DeviceInfo structure.
    /// </summary>
    public class DeviceInfo
    {
        #region // Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public DeviceInfo()
        {

        }
        #endregion

        #region // Public variables
        /// <summary>
        /// The _firmware version
        /// </summary>
        public byte _firmwareVer;
        /// <summary>
        /// The _device identifier
        /// </summary>
        public byte _deviceID;
        /// <summary>
        /// The _profile no
        /// </summary>
        public byte _profileNo;
        /// <summary>
        /// The _effect code
        /// </summary>
        public byte _effectCode;
        /// <summary>
        /// The _brightness
        /// </summary>
        public byte _brightness;
        /// <summary>
        /// The _language code
        /// </summary>
        public byte _languageCode;
        /// <summary>
        /// The _f24 code
        /// </summary>
        public byte _f24Code;
        #endregion
    }
}
