namespace IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper
{
    /// <summary>
    /// OMENKeyboardRemapLauncher.exe, which runs the keyboard remapper.
    /// </summary>
    public class KeyboardRemapAppInstallUtilities : AppInstallUtilities
    {
        private KeyboardRemapAppInstallUtilities()
            : base("OMENKeyboardRemapLauncher", ProgramFilesFolder("KeyboardRemap"), TempFolder("KeyboardRemapTemp"), TempFolder("KeyboardRemapTempWin32"))
        {
        }

        public static IAppInstallUtilities Create()
        {
            return new KeyboardRemapAppInstallUtilities();
        }
    }
}
