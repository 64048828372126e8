/*
 * Holds an audio-driven lighting effect. GetBytes emits nine bytes and puts each brightness right
 * after its RGB triple, not in field order. SetLightingAudioEffect sends Effect as the Index and
 * the other eight as payload.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Data
{
    public class LightingAudioEffectSetting
    {
        public byte Effect;
        public byte RInner;
        public byte GInner;
        public byte BInner;
        public byte ROuter;
        public byte GOuter;
        public byte BOuter;
        public byte InnerBrightness;
        public byte OuterBrightness;
        public byte[] GetBytes()
        {
            return new[] { Effect,
                           RInner,
                           GInner,
                           BInner,
                           InnerBrightness,
                           ROuter,
                           GOuter,
                           BOuter,
                           OuterBrightness
            };
        }
    }
}
