namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    /// <summary>
    /// Temperature a fan curve follows.
    /// </summary>
    public enum ReferenceTemp
    {
        NONE,
        CPU,
        GPU,
        IR,
        Ambient
    }
}
