/*
 * Holds an inner and an outer color, each with a brightness percentage, and packs them into a
 * nine-byte payload. The inner and outer channels map onto the base setting's R1/G1/B1 and
 * R2/G2/B2 fields.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard
{
    /// <summary>
    /// 单彩呼吸灯效果+实时音频效果+实时音频效果亮度   
    /// </summary>
    public class LightingAudioEffectSetting : LightingSetting
    {
        public byte InnerBrightness;// (0-100) percentage
        public byte OuterBrightness;// (0-100) percentage

        public byte RInner { get { return R1; } set { R1 = value; } } // 0-100 color
        public byte GInner { get { return G1; } set { G1 = value; } } // 0-100 color
        public byte BInner { get { return B1; } set { B1 = value; } } // 0-100 color
        public byte ROuter { get { return R2; } set { R2 = value; } } // 0-100 color
        public byte GOuter { get { return G2; } set { G2 = value; } } // 0-100 color
        public byte BOuter { get { return B2; } set { B2 = value; } } // 0-100 color

        public new byte[] GetBytes()
        {
            // Byte order is effect, inner RGB, inner brightness, outer RGB, outer brightness.
            // Because `new` hides the base GetBytes, a call through a LightingSetting reference
            // runs the base version.
            return new byte[] { Effect, RInner, GInner, BInner, InnerBrightness, ROuter, GOuter, BOuter, OuterBrightness };
        }
    }
}
