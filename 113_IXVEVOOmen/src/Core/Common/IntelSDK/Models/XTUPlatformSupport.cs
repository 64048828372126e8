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
        /// <summary>
        /// Detection has not settled yet (IPF or a failed check); the background runs it again.
        /// </summary>
        IPFDefault,
        FailedDefault,
    }
}
