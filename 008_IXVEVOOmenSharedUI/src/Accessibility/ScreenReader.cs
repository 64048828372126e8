/*
 * Reports whether a screen reader is running. Narrator is detected by a narrator value of 1 under
 * the current user's AccessibilityTemp registry key, and any other reader through the
 * SPI_GETSCREENREADER system parameter.
 */
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace IXVEVO.Omen.Shared.UI.Accessibility
{
    public static class ScreenReader
    {
        private const uint SPI_GETSCREENREADER = 0x0046;

        [DllImport("user32.dll")]
        private static extern bool SystemParametersInfo(
           uint uiAction, uint uiParam, out bool bActive, int iUpdate);

        private static bool IsNonNarratorScreenReaderActive()
        {
            bool isScreenReaderActive;
            var systemParametersInfoResult = SystemParametersInfo(SPI_GETSCREENREADER, 0, out isScreenReaderActive, 0);
            // True only when the call succeeds and the flag is set, so a failed call counts as no
            // screen reader.
            return systemParametersInfoResult && isScreenReaderActive;
        }

        public static bool IsScreenReaderActive()
        {
            return IsNarratorActive() || IsNonNarratorScreenReaderActive();
        }

        private static bool IsNarratorActive()
        {
            using (RegistryKey key = Registry.CurrentUser
               .OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion\AccessibilityTemp"))
            {
                // A missing key, a missing value or a value that is not an int all yield false.
                return (key?.GetValue("narrator")) is int narrator && narrator == 1;
            }
        }
    }
}
