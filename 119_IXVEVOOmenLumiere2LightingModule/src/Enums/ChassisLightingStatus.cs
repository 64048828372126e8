/*
 * Enumerations for chassis lighting mode, animation type and speed, and UI navigation events; the
 * helper stores the first three as integers in the registry.
 */
namespace IXVEVO.Omen.Lumiere2LightingModule.Enums
{
    //0: static, 1: animation, 2: off
    public enum ChassisLightingMode
    {
        Static = 0,
        Animation = 1,
        Off = 2
    }

    public enum ChassisAnimationType
    {
        Breathing = 0,
        Blinking = 1
    }

    public enum ChassisAnimationSpeed
    {
        Long = 0,
        Medium = 1,
        Short = 2
    }

    public enum ChassisUiEvent
    {
        NavigationFrom = 0,
        NavigationTo = 1,
        Window_Closing = 2
    }
}
