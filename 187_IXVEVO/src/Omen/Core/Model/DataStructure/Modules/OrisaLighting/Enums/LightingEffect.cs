namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.OrisaLighting.Enums
{
    /// <summary>
    /// The lighting effects of the default effect list, by effect number.
    /// </summary>
    public enum LightingEffect
    {
        Float = 0,
        Person,
        CycleFade,
        AudioSpectrum,
        SystemVitalsPersonal
    }
}
