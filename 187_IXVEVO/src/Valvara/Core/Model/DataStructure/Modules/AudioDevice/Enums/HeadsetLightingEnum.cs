/*
 * Headset lighting options numbered 0 to 5 in order, then Animation at 6 and Solid at 7; Off
 * aliases OFF at 3.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.AudioDevice.Enums
{
    /// <summary>
    /// Defines all animation options.
    /// </summary>
    public enum HeadsetLightingEnum
    {
        ColorShift, 
        Audio,
        Static,
        OFF,
        Blinking,
        Breathing,
        Animation = 6,
        Off = OFF,
        Solid = 7,
    }
}
