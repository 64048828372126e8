/*
 * Animated effect kinds: color cycle, audio pulse and system vitals.
 */
namespace IXVEVO.Omen.TyphonLightingModule.Enums
{
    public enum TyphonLightingEffect
    {
        //Mode
        ColorCycle,
        AudioPulse,
        SystemVitals
    }

}
