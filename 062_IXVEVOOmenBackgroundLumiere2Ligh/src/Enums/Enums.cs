/*
 * Lighting setting enums, stored in the registry as their ordinal ints (Static 0, Animation 1, Off
 * 2).
 */
namespace IXVEVO.Omen.Background.Lumiere2LightingBg.Enums
{
    public enum ChassisLightingMode
    {
        Static,
        Animation,
        Off
    }

    public enum ChassisAnimationType
    {
        Breathing,
        Blinking
    }

    public enum ChassisAnimationSpeed
    {
        Long,
        Medium,
        Short
    }
}
