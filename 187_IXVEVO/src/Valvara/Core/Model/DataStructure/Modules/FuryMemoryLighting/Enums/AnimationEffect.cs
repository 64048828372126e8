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
        Starlight
    }
}
