namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure.Lighting
{
    /// <summary>
    /// One colour as the device takes it, each channel 0-255.
    /// </summary>
    public struct Color
    {
        public byte Red;
        public byte Green;
        public byte Blue;
    }
}
