namespace IXVEVO.Omen.Core.Common.Utilities.SmartAccessGraphicsHelp
{
    /// <summary>
    /// Smart Access Graphics (AMD Smart Mux) answers. The AMD display library that reports the mux
    /// is not part of this build, so no device reports Smart Mux support.
    /// </summary>
    public static class SAGHelper
    {
        public static bool IsSmartAccessGraphicsSupport(string deviceType)
        {
            return false;
        }
    }
}
