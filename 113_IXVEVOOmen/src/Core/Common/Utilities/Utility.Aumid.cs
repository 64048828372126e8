namespace IXVEVO.Omen.Core.Common.Utilities
{
    public static partial class Utility
    {
        /// <summary>
        /// Application User Model ID the foreground and background hosts register for toast
        /// activation: the store package family name (see AppInstallUtilities) with its app entry.
        /// </summary>
        public const string OmenAumid = "AD2F1837.OMENCommandCenter_v10z8vjag6ke6!App";
    }
}
