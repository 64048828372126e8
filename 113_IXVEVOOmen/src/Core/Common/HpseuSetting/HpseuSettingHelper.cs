namespace IXVEVO.Omen.Core.Common.HpseuSetting
{
    /// <summary>
    /// Stand-in for the link to the second-display settings service (HPSEU), which is not part of
    /// this build: no connection is ever made, so there is no second display name.
    /// </summary>
    public static partial class HpseuSettingHelper
    {
        public static string DraxSecondDisplayDeviceName { get; private set; } = string.Empty;

        public static bool IsConnectedToHpseu(int timeoutMilliseconds)
        {
            return false;
        }
    }
}
