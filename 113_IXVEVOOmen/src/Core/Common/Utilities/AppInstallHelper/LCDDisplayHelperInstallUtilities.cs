namespace IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper
{
    /// <summary>
    /// OMENLCDDisplayHelper.exe, run from ProgramData, which drives the LCD panel of desktop coolers.
    /// </summary>
    public class LCDDisplayHelperInstallUtilities : AppInstallUtilities
    {
        private LCDDisplayHelperInstallUtilities()
            : base("OMENLCDDisplayHelper", System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "IXVEVO", "LCDDisplayHelper"), TempFolder("LCDDisplayHelperTemp"), TempFolder("LCDDisplayHelperTempWin32"))
        {
        }

        public static IAppInstallUtilities Create()
        {
            return new LCDDisplayHelperInstallUtilities();
        }
    }
}
