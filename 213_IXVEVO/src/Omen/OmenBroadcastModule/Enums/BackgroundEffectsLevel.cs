/*
 * Enums for background-effect mode, effect type, strength and on/off state; members take implicit
 * values from zero, so Off is 0.
 */
namespace IXVEVO.Omen.OmenBroadcastModule.Enums
{
    public enum BackgroundEffectsLevel
    {
        Quality,
        Performance
    }

    public enum BackgroundEffectsType
    {
        Remove,
        Blur,
        Image
    }

    public enum Level
    {
        Weak,
        Strong
    }

    public enum Status
    {
        Off,
        On
    }
}
