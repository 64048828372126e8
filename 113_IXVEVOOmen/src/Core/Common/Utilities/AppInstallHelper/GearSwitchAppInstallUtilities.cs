namespace IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper
{
    /// <summary>
    /// BridaRia.exe, the GearSwitch hotkey and monitor helper.
    /// </summary>
    public class GearSwitchAppInstallUtilities : AppInstallUtilities
    {
        private GearSwitchAppInstallUtilities()
            : base("BridaRia", ProgramFilesFolder("BridaRia"), TempFolder("BridaRiaTemp"), TempFolder("BridaRiaTempWin32"))
        {
        }

        public static IAppInstallUtilities Create()
        {
            return new GearSwitchAppInstallUtilities();
        }
    }
}
