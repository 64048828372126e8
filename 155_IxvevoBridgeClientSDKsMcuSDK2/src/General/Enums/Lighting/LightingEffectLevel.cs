namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting
{
    /// <summary>
    /// Brightness level of a lighting effect, dimmest first.
    /// </summary>
    public enum LightingEffectLevel : byte
    {
        Low = 0,
        Medium = 1,
        High = 2,
        Max = 3
    }
}
