/*
 * Animation effects; Utilities casts numeric effect settings to choose timing formulas.
 */
namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Enums
{
    public enum AnimationEffectType
    {
        ColorLoop = 0,
        Breathing = 1,
        Blinking = 2,
        Wave = 3,
    }
}
