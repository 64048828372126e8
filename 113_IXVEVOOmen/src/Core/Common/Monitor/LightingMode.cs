namespace IXVEVO.Omen.Core.Common.Monitor
{
    /// <summary>
    /// Lighting mode of a monitor zone as read over DDC/CI.
    /// </summary>
    public enum LightingMode
    {
        Disable,
        Static,
        Solid,
        Breath
    }
}
