/*
 * Holds one headset LED color as three 0–255 byte channels; the helper sends lists of these, whose
 * count sets the configured frame count.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK
{
    public class HeadSetRGBColor
    {
        public byte R;
        public byte G;
        public byte B;
    }
}
