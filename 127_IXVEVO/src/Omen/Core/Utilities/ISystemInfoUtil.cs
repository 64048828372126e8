/*
 * Reports facts about the machine and OS: brand flags, device type and system id, Windows version,
 * graphics cards, network availability, country and language, file existence, executable versions,
 * preinstall state, WebView2 support and whether the CPU is Intel.
 */
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Utilities
{
    public interface ISystemInfoUtil
    {
        bool IsHp { get; set; }
        bool IsOmen { get; set; }
        bool IsPavilion { get; set; }
        string DeviceType { get; set; }
        int GetCurrentWindowsVersion();
        ICollection<string> GetGraphicsCardDetails();
        string ThisSystemId { get; set; }
        bool IsNetworkAvailable();
        string GetCurrentCountryFromOS();
        string GetCurrentLanguageFromOS();
        bool DoesFileExits(string filePath);
        string GetExecutableVersion(string pathToExe); 
        bool IsAppPreinstalled();
        bool IsWebView2ControlSupported();
        bool IsDeviceCpuIntel();
    }
}
