namespace IXVEVO.Omen.Core.Common.IntelSDK.Models
{
    /// <summary>
    /// Support is 0, so a default value reads as supported.
    /// </summary>
    public enum XTUPlatformSupport
    {
        Support,
        SupportWithError,
        OutOfSupport,
    }
}
