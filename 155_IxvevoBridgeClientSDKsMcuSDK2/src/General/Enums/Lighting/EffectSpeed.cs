namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting
{
    /// <summary>
    /// Speed of a lighting effect, slowest first.
    /// </summary>
    public enum EffectSpeed : byte
    {
        UltraSlow = 0,
        Slow = 1,
        UltraFast = 2
    }
}
