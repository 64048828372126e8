/*
 * Bundles the settings SetAnimationEffect turns into device commands; which fields are sent
 * depends on Effect, and for Wave on Themes and Direction.
 */
using Ixvevo.Bridge.Client.SDKs.MemoryLightingSDK.Enums;

namespace Ixvevo.Bridge.Client.SDKs.MemoryLightingSDK.Common
{
    public class AnimationData
    {
        public AnimationEffect Effect;
        public AnimationSpeed Speed;
        public AnimationThemes Themes;
        public Direction Direction;
        public byte Brightness;
        public Color Color;
    }
}
