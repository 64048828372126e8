namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums
{
    /// <summary>
    /// Lighting speeds of the daisy-chained ARGB fans (115 DaisyChainLightingBg).
    /// </summary>
    public enum ArgbGen2Speed
    {
        Slowest, // value not given by any file; check on hardware
        Medium, // value not given by any file; check on hardware
        Fastest, // value not given by any file; check on hardware
    }
}
