namespace Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Common
{
    /// <summary>
    /// Device details of the mouse: effects of the two zones and the report rate, DPI and lift
    /// cut-off levels.
    /// </summary>
    public class DeviceInfo
    {
        public byte _logoEffect;
        public byte _wheelEffect;
        public byte _reportRateLv;
        public byte _dPILv;
        public byte _liftCutOffLv;
    }
}
