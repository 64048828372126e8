namespace IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper
{
    /// <summary>
    /// Installs one Win32 companion program from the app package: the package files are copied to a
    /// temp Win32 folder, the program installs itself from there (-init) into its install folder and
    /// is started by Task Scheduler tasks.
    /// </summary>
    public interface IAppInstallUtilities
    {
        /// <summary>Process name of the program (its exe name without extension).</summary>
        string ProcessName { get; }

        /// <summary>Folder the program is installed to.</summary>
        string InstallDir { get; }

        /// <summary>Temp folder an update or uninstall runs from.</summary>
        string InstallDirTemp { get; }

        /// <summary>Temp folder the package files are copied to before the first install.</summary>
        string InstallDirTempWin32 { get; }

        string PathProgramFiles { get; }

        /// <summary>Folder of the app package that holds the program and its migrate list.</summary>
        string BinaryFolder { get; }

        /// <summary>File (in BinaryFolder) that lists the files of the program, one path a line.</summary>
        string MigrateList { get; }

        /// <summary>True when the user refused the elevation prompt of the last launch.</summary>
        bool IsUserCanceled { get; }

        bool IsHelperInProgramFiles();

        bool IsHelperRunning();

        bool IsAppInstalled();

        uint InstallByFusion();

        void DoUpdateItemsCheck();

        string GetUwpInstalledFolder(bool bValidate = true);

        void DirectoryCopy(string sourceDir, string destDir);

        void DeleteFolder(string dir);

        void CmdToRemoveDir(string dir);

        void FileListCopyFromUWPPackage(string fileList, string destDir, string uwpDir);

        void CopyFilesFromUWPToTempWin32();

        void CopyFileAndLaunchHelper();

        void LaunchHelper(bool runInstallerForm = false);

        bool AnyProcessExists(string[] processNames);

        void SetSleepTime(int milliseconds);

        void TaskSchedulerCreate();

        void TaskSchedulerRun();

        void TaskSchedulerStop();

        void TaskSchedulerDelete();

        void TaskSchedulerCreateTemp(string arguments);

        void TaskSchedulerRunTemp();

        void TaskSchedulerStopTemp();

        void TaskSchedulerDeleteTemp();

        void TaskSchedulerCreateCustomEvent();

        void TaskSchedulerRunCustomEvent();

        void TaskSchedulerDeleteCustomEvent();
    }
}
