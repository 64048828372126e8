namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums
{
    /// <summary>
    /// Wave directions of the daisy-chained ARGB fans (115 DaisyChainLightingBg). Clockwise is 0 and
    /// counter-clockwise 1, as 099 SnowballLightingBg sends them (LedDirections counted from
    /// DIRECTION_CLOCKWISE) and as the fan's own direction defaults to 0 for clockwise (192 Fan).
    /// </summary>
    public enum ArgbGen2WaveDirection
    {
        Clockwise = 0,
        CounterClockwise = 1,
    }
}
