namespace IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper
{
    /// <summary>
    /// SystemOptimizer.exe, the game booster and system cleaner.
    /// </summary>
    public class OptimizerAppInstallUtilities : AppInstallUtilities
    {
        private OptimizerAppInstallUtilities()
            : base("SystemOptimizer", ProgramFilesFolder("SystemOptimizer"), TempFolder("SystemOptimizerTemp"), TempFolder("SystemOptimizerTempWin32"))
        {
        }

        public static IAppInstallUtilities Create()
        {
            return new OptimizerAppInstallUtilities();
        }
    }
}
