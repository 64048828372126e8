namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.FuryMemoryLighting.Enums
{
    public enum AnimationEffect
    {
        Wave = 0,
        Breathing,
        Blinking,
        ColorCycle,
        Flame,
        Raindrop,
        Starlight,
        // ADATA names for the same effect numbers (163 AdataLightingControlWMI_DDR5: 1 Autopilot,
        // 3 Throb, 4 Spectrum).
        Autopilot = Breathing,
        Throb = ColorCycle,
        Spectrum = Flame,
    }
}
