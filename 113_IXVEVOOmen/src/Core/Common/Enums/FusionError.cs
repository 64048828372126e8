namespace IXVEVO.Omen.Core.Common.Enums
{
    /// <summary>
    /// Result of the last host-service call; a failure holds the exception's HResult.
    /// WMIException is the HResult of System.Management.ManagementException (0x80131500).
    /// </summary>
    public enum FusionError
    {
        HP_SERVICE_HOST_NO_ERROR = 0,
        WMIException = unchecked((int)0x80131500)
    }
}
