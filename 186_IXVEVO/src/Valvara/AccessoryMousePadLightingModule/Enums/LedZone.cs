/*
 * Mouse pad LED zones, plus Selected (-1) standing for the current choice.
 */
namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Enums
{
    public enum LedZone
    {
        Selected = -1,
        All = 0,
        Logo = 1,
        Pad = 2
    }
}
