/*
 * Lighting modes a zone can take; None (-1) means no mode.
 */
namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Enums
{
    public enum LightingMode
    {
        None = -1,
        Static = 0,
        Animation = 1,
        Sync = 2,
        Off = 3
    }
}
