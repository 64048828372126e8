using System;

namespace SystemCleanerLib.CommonUtilities
{
    /// <summary>
    /// What a clean object knows of the application it cleans, filled from its uninstall entry.
    /// </summary>
    [Serializable]
    public class AppInfo
    {
        public string DisplayName { get; set; }
        public string Publisher { get; set; }
        public string CategoryName { get; set; }
        public string InstallLocation { get; set; }
        public string DisplayIcon { get; set; }
        public string RegkeyPath { get; set; }
        public bool IsInstall { get; set; }
    }
}
