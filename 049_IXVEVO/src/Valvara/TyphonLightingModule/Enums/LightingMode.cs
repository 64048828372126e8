/*
 * Chassis lighting modes; SaveMode stores each value plus one.
 */
namespace IXVEVO.Omen.TyphonLightingModule.Enums
{
    public enum LightingMode
    {
        StaticColor = 0,
        ColorLoop,
        SystemVitals,
        AudioPulse,
        OFF,
        ModeChangine = 1000
    }
}
