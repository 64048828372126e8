/*
 * Plain 8-bit RGB triple, sent to the device as three separate byte parameters.
 */
namespace Ixvevo.Bridge.Client.SDKs.MemoryLightingSDK.Common
{
    public struct Color
    {
        public byte Red;
        public byte Green;
        public byte Blue;
    }
}
