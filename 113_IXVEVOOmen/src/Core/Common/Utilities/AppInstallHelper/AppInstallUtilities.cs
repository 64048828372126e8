using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Ixvevo.Bridge.Client.SDKs.LauncherSDK;
using Microsoft.Win32.TaskScheduler;
using Windows.Management.Deployment;

namespace IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper
{
    /// <summary>
    /// The install steps shared by all companion programs; each program gives its names and folders.
    /// </summary>
    public abstract class AppInstallUtilities : IAppInstallUtilities
    {
        private const string PackageFamilyName = "AD2F1837.OMENCommandCenter_v10z8vjag6ke6";
        private const string UsersGroupSid = "S-1-5-32-545";
        private const string EventLogName = "Application";
        private const int LaunchEventId = 1000;
        private const int ERROR_CANCELLED = 1223;

        protected AppInstallUtilities(string processName, string installDir, string installDirTemp, string installDirTempWin32)
        {
            ProcessName = processName;
            InstallDir = installDir;
            InstallDirTemp = installDirTemp;
            InstallDirTempWin32 = installDirTempWin32;
        }

        public string ProcessName { get; }

        public string InstallDir { get; }

        public string InstallDirTemp { get; }

        public string InstallDirTempWin32 { get; }

        public string PathProgramFiles => Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

        public string BinaryFolder => "OmenCommandCenterApp";

        public string MigrateList => ProcessName + "Migrate.ini";

        public bool IsUserCanceled { get; private set; }

        protected string TaskName => $"IXVEVO OMEN {ProcessName} Task";

        protected string TempTaskName => $"IXVEVO OMEN {ProcessName} Temp Task";

        protected string CustomEventTaskName => $"IXVEVO OMEN {ProcessName} Event Task";

        protected static string TempFolder(string name) => Path.Combine(Path.GetTempPath(), "IXVEVO", name);

        protected static string ProgramFilesFolder(string name) => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "IXVEVO", name);

        public bool IsHelperInProgramFiles()
        {
            return File.Exists(Path.Combine(InstallDir, ProcessName + ".exe"));
        }

        public bool IsHelperRunning()
        {
            return AnyProcessExists(new[] { ProcessName });
        }

        /// <summary>
        /// True while the app package is installed for the current user.
        /// </summary>
        public bool IsAppInstalled()
        {
            return !string.IsNullOrEmpty(GetUwpInstalledFolder(false));
        }

        /// <summary>
        /// Starts the copy in the temp Win32 folder with -adminInstall through the elevated launcher
        /// service; returns its process id, 0 when it was not started.
        /// </summary>
        public uint InstallByFusion()
        {
            string exe = Path.Combine(InstallDirTempWin32, ProcessName + ".exe");
            try
            {
                var result = System.Threading.Tasks.Task.Run(async () => await LauncherHelper.CreateProcess(exe, "-adminInstall", true, false)).Result;
                uint pid = result.Result.LaunchedPid;
                OMENEventSource.Log.Info($"InstallByFusion() {exe}, status={result.RpcClientResult.Status}, pid={pid}");
                return pid;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"InstallByFusion() {exe}: {ex.Message}");
                return 0;
            }
        }

        /// <summary>
        /// Waits (at most 5 s) until the stopped task no longer runs, so that its files are free.
        /// </summary>
        public void DoUpdateItemsCheck()
        {
            try
            {
                using (TaskService ts = new TaskService())
                {
                    for (int i = 0; i < 10; i++)
                    {
                        Microsoft.Win32.TaskScheduler.Task task = ts.GetTask(TaskName);
                        if (task == null || task.State != TaskState.Running)
                        {
                            return;
                        }
                        Thread.Sleep(500);
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"DoUpdateItemsCheck() {TaskName}: {ex.Message}");
            }
        }

        /// <summary>
        /// Install folder of the app package (this process's own package, else the newest one
        /// installed for the user). With bValidate the folder counts only if it holds the program.
        /// </summary>
        public string GetUwpInstalledFolder(bool bValidate = true)
        {
            string folder = string.Empty;
            try
            {
                folder = UwpPackageUtilities.GetUwpPackagePath(Process.GetCurrentProcess().Handle);
                if (string.IsNullOrEmpty(folder))
                {
                    var package = new PackageManager().FindPackagesForUser(string.Empty, PackageFamilyName)
                        .OrderByDescending(p => new Version(p.Id.Version.Major, p.Id.Version.Minor, p.Id.Version.Build, p.Id.Version.Revision))
                        .FirstOrDefault();
                    folder = package?.InstalledLocation?.Path ?? string.Empty;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"GetUwpInstalledFolder(): {ex.Message}");
                folder = string.Empty;
            }
            if (bValidate && !File.Exists(Path.Combine(folder, BinaryFolder, ProcessName + ".exe")))
            {
                OMENEventSource.Log.Info($"GetUwpInstalledFolder(): {ProcessName} not found in '{folder}'");
                return string.Empty;
            }
            return folder;
        }

        public void DirectoryCopy(string sourceDir, string destDir)
        {
            try
            {
                var source = new DirectoryInfo(sourceDir);
                if (!source.Exists)
                {
                    OMENEventSource.Log.Error($"DirectoryCopy() source not found: {sourceDir}");
                    return;
                }
                Directory.CreateDirectory(destDir);
                foreach (FileInfo file in source.GetFiles())
                {
                    file.CopyTo(Path.Combine(destDir, file.Name), true);
                }
                foreach (DirectoryInfo dir in source.GetDirectories())
                {
                    DirectoryCopy(dir.FullName, Path.Combine(destDir, dir.Name));
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"DirectoryCopy() {sourceDir} -> {destDir}: {ex.Message}");
            }
        }

        public void DeleteFolder(string dir)
        {
            try
            {
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"DeleteFolder() {dir}: {ex.Message}");
            }
        }

        /// <summary>
        /// Removes the folder 3 s later from a hidden cmd, so a program can delete the folder it runs from.
        /// </summary>
        public void CmdToRemoveDir(string dir)
        {
            try
            {
                Process.Start(new ProcessStartInfo()
                {
                    Arguments = $"/C choice /C Y /N /D Y /T 3 & rmdir /S /Q \"{dir}\"",
                    WindowStyle = ProcessWindowStyle.Hidden,
                    CreateNoWindow = true,
                    FileName = "cmd.exe"
                });
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"CmdToRemoveDir() {dir}: {ex.Message}");
            }
        }

        /// <summary>
        /// Copies the files and folders the list names (paths relative to BinaryFolder of the
        /// package, one a line) to the same relative paths below destDir.
        /// </summary>
        public void FileListCopyFromUWPPackage(string fileList, string destDir, string uwpDir)
        {
            try
            {
                string sourceBase = Path.Combine(uwpDir, BinaryFolder);
                foreach (string rawLine in File.ReadAllLines(fileList))
                {
                    string line = rawLine.Trim();
                    if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("["))
                    {
                        continue;
                    }
                    string source = Path.GetFullPath(Path.Combine(sourceBase, line));
                    string dest = Path.GetFullPath(Path.Combine(destDir, line));
                    if (Directory.Exists(source))
                    {
                        DirectoryCopy(source, dest);
                    }
                    else if (File.Exists(source))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(dest));
                        File.Copy(source, dest, true);
                    }
                    else
                    {
                        OMENEventSource.Log.Error($"FileListCopyFromUWPPackage() not found: {source}");
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"FileListCopyFromUWPPackage() {fileList} -> {destDir}: {ex.Message}");
            }
        }

        public virtual void CopyFilesFromUWPToTempWin32()
        {
            string uwpDir = GetUwpInstalledFolder();
            if (string.IsNullOrEmpty(uwpDir))
            {
                return;
            }
            FileListCopyFromUWPPackage(Path.Combine(uwpDir, BinaryFolder, MigrateList), InstallDirTempWin32, uwpDir);
        }

        public void CopyFileAndLaunchHelper()
        {
            CopyFilesFromUWPToTempWin32();
            LaunchHelper(false);
        }

        /// <summary>
        /// Runs the copy in the temp Win32 folder with -init elevated (UAC prompt); it installs
        /// itself and its tasks. With runInstallerForm the call waits until the installer ends.
        /// </summary>
        public void LaunchHelper(bool runInstallerForm = false)
        {
            IsUserCanceled = false;
            string exe = Path.Combine(InstallDirTempWin32, ProcessName + ".exe");
            if (!File.Exists(exe))
            {
                CopyFilesFromUWPToTempWin32();
            }
            try
            {
                using (Process process = Process.Start(new ProcessStartInfo(exe, "-init")
                {
                    UseShellExecute = true,
                    Verb = "runas",
                    WorkingDirectory = InstallDirTempWin32,
                }))
                {
                    if (runInstallerForm)
                    {
                        process?.WaitForExit();
                    }
                }
                OMENEventSource.Log.Info($"LaunchHelper() {exe} -init");
            }
            catch (Win32Exception ex)
            {
                IsUserCanceled = ex.NativeErrorCode == ERROR_CANCELLED;
                OMENEventSource.Log.Error($"LaunchHelper() {exe}: {ex.Message}, canceled={IsUserCanceled}");
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"LaunchHelper() {exe}: {ex.Message}");
            }
        }

        public bool AnyProcessExists(string[] processNames)
        {
            return processNames.Any(name => Process.GetProcessesByName(name).Length > 0);
        }

        public void SetSleepTime(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }

        /// <summary>
        /// Task that starts the installed program at every user logon, elevated, in the user's session.
        /// </summary>
        public void TaskSchedulerCreate()
        {
            RegisterTask(TaskName, new LogonTrigger(), Path.Combine(InstallDir, ProcessName + ".exe"), null, InstallDir);
        }

        public void TaskSchedulerRun()
        {
            RunTask(TaskName);
        }

        public void TaskSchedulerStop()
        {
            StopTask(TaskName);
        }

        public void TaskSchedulerDelete()
        {
            DeleteTask(TaskName);
        }

        /// <summary>
        /// Task without trigger that runs the copy in the temp folder with the given arguments.
        /// </summary>
        public void TaskSchedulerCreateTemp(string arguments)
        {
            RegisterTask(TempTaskName, null, Path.Combine(InstallDirTemp, ProcessName + ".exe"), arguments, InstallDirTemp);
        }

        public void TaskSchedulerRunTemp()
        {
            RunTask(TempTaskName);
        }

        public void TaskSchedulerStopTemp()
        {
            StopTask(TempTaskName);
        }

        public void TaskSchedulerDeleteTemp()
        {
            DeleteTask(TempTaskName);
        }

        /// <summary>
        /// Task that starts the installed program when the launch event of the program is written
        /// to the Application log; registers the program as event source for it.
        /// </summary>
        public void TaskSchedulerCreateCustomEvent()
        {
            try
            {
                if (!EventLog.SourceExists(ProcessName))
                {
                    EventLog.CreateEventSource(ProcessName, EventLogName);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"TaskSchedulerCreateCustomEvent() event source {ProcessName}: {ex.Message}");
            }
            RegisterTask(CustomEventTaskName, new EventTrigger(EventLogName, ProcessName, LaunchEventId), Path.Combine(InstallDir, ProcessName + ".exe"), null, InstallDir);
        }

        /// <summary>
        /// Writes the launch event; the event task then starts the program without the caller
        /// needing rights on the task.
        /// </summary>
        public void TaskSchedulerRunCustomEvent()
        {
            try
            {
                EventLog.WriteEntry(ProcessName, $"Launch {ProcessName}", EventLogEntryType.Information, LaunchEventId);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"TaskSchedulerRunCustomEvent() {ProcessName}: {ex.Message}");
            }
        }

        public void TaskSchedulerDeleteCustomEvent()
        {
            DeleteTask(CustomEventTaskName);
        }

        private void RegisterTask(string name, Trigger trigger, string path, string arguments, string workingDir)
        {
            try
            {
                using (TaskService ts = new TaskService())
                {
                    TaskDefinition td = ts.NewTask();
                    td.RegistrationInfo.Description = name;
                    td.Principal.GroupId = UsersGroupSid;
                    td.Principal.LogonType = TaskLogonType.Group;
                    td.Principal.RunLevel = TaskRunLevel.Highest;
                    td.Settings.DisallowStartIfOnBatteries = false;
                    td.Settings.StopIfGoingOnBatteries = false;
                    td.Settings.ExecutionTimeLimit = TimeSpan.Zero;
                    td.Settings.MultipleInstances = TaskInstancesPolicy.IgnoreNew;
                    if (trigger != null)
                    {
                        td.Triggers.Add(trigger);
                    }
                    td.Actions.Add(new ExecAction(path, arguments, workingDir));
                    ts.RootFolder.RegisterTaskDefinition(name, td);
                }
                OMENEventSource.Log.Info($"RegisterTask() {name}: {path} {arguments}");
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"RegisterTask() {name}: {ex.Message}");
            }
        }

        private static void RunTask(string name)
        {
            try
            {
                using (TaskService ts = new TaskService())
                {
                    ts.GetTask(name)?.Run();
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"RunTask() {name}: {ex.Message}");
            }
        }

        private static void StopTask(string name)
        {
            try
            {
                using (TaskService ts = new TaskService())
                {
                    ts.GetTask(name)?.Stop();
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"StopTask() {name}: {ex.Message}");
            }
        }

        private static void DeleteTask(string name)
        {
            try
            {
                using (TaskService ts = new TaskService())
                {
                    ts.RootFolder.DeleteTask(name, false);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"DeleteTask() {name}: {ex.Message}");
            }
        }
    }
}
