/*
 * Mouse lighting enumerations for effect, mode and zone. Each has a -1 member, Off or None, that
 * stands apart from its numbered choices.
 */
namespace IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting.Mouse
{
    public enum MouseLightingEffect
    {
        Off = -1,
        ColorLoop = 0,
        Breathing = 1,
        Blinking = 2,
        HpAnimation = 3
    }

    public enum MouseMode
    {
        None = -1,
        Static = 0,
        Animation = 1,
        DPI = 2,
        Off = 3,
        /// <summary>
        /// Wave has no explicit value, so it takes 4, one more than Off.
        /// </summary>
        Wave
    }

    public enum MouseZone
    {
        None = -1,
        Wheel = 2,
        Logo = 1
    }
}
