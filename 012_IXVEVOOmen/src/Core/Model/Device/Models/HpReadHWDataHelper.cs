/*
 * Makes sure a hardware-data driver is present by launching a bundled installer. InstallDriver
 * returns early when the driver already reports installed. Otherwise it goes on only when
 * DeviceModel.IsHP is true and IsFusionInstalled finds an .inf file next to the HPSysInfoCap
 * service. In that case it stages package files if needed, derives the installer path from this
 * assembly's folder, runs the installer through LauncherHelper and blocks until the result
 * arrives. Every path, exceptions included, returns true, so the return value does not show
 * whether installation happened.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Utilities;
using Ixvevo.Bridge.Client.SDKs.LauncherSDK;
using Ixvevo.Bridge.Client.SDKs.LauncherSDK.Structs;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Model.Device.Models
{
    public class HpReadHWDataHelper
    {
        public static bool InstallDriver()
        {
            OMENEventSource.Log.Info("InstallDriver() start");
            try
            {
                if (Common.Utilities.SystemAdvPerformanceHelper.CommonUtilities.CommonUtility.IsDriverInstalled())
                {
                    return true;
                }

                if (DeviceModel.IsHP)
                {
                    if (IsFusionInstalled())
                    {
                        // --- start copy package files to temp  ---
                        var appInstallUtilities = Common.Utilities.AppInstallHelper.OmenInstallMonitorAppInstallUtilities.Create();
                        if (!appInstallUtilities.IsHelperInProgramFiles())
                        {
                            // copy files from uwp location to temp location
                            appInstallUtilities.CopyFilesFromUWPToTempWin32();

                        }
                        // --- end copy package files to temp ---


                        OMENEventSource.Log.Info("InstallDriver() try to install driver (IXVEVO)");
                        var workingLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location); //c:\Program Files\WindowsApps\AD2F1837.HPOMENCommandCenter_7.2211.2.0_x64__v10z8vjag6ke6\OmenCommandCenterBackground
                        // The last occurrence is used, so for a working folder such as
                        // X\OmenCommandCenterBackground, rootPath becomes X.
                        var index = workingLocation.LastIndexOf("\\OmenCommandCenterBackground");
                        // If the path lacks the background folder, rootPath is empty and the installer
                        // path becomes relative to the drive root.
                        var rootPath = index >= 0 ? workingLocation.Substring(0, index) : ""; //...AD2F1837.HPOMENCommandCenter_7.2211.2.0_x64__v10z8vjag6ke6

                        // The installer is in the sibling app folder under the same root, for
                        // example X\OmenCommandCenterApp\HPReadHWData\InstallHPReadHWData.exe.
                        var wholePath = rootPath + "\\OmenCommandCenterApp\\HPReadHWData\\InstallHPReadHWData.exe";
                        OMENEventSource.Log.Info("InstallHPReadHWData=" + wholePath);
                        // Task.Run with .Result blocks this thread until the launch finishes. The
                        // async call runs on a pool thread, so its continuations do not need this
                        // thread.
                        var result = Task.Run(async () =>
                        {
                            return await LauncherHelper.CreateProcess(wholePath, true, false);
                        }).Result;

                        // The status, launched PID and exit code are only logged; none of them
                        // changes the return value.
                        OMENEventSource.Log.Info($"InstallDriver() RpcClientResult = {result.RpcClientResult.Status}, LaunchedPid = {result.Result. LaunchedPid } , ProcessExitEode = {result.Result.ProcessExitEode}");
                    }
                    else
                    {
                        OMENEventSource.Log.Info("InstallDriver() without Fusion");
                    }
                }
                else
                    OMENEventSource.Log.Info("InstallDriver() try to install driver (non-IXVEVO)");
            }
            catch (Exception exp)
            {
                // Any failure is only logged here, including a launch failure raised through
                // .Result as an AggregateException.
                OMENEventSource.Log.Info("InstallDriver() Exception =" + exp.Message); //ex: Error: 0x000002 Access is denied / Error: 0x000006 The handle is invalid
            }
            return true;
        }

        public static bool IsFusionInstalled()
        {
            // The result stays false if the service path lookup or the file check throws.
            var result = false;
            // Directory of the service path, with every \x64 segment removed, plus the .inf name:
            // for example C:\X\x64\svc.sys gives C:\X\hpcustomcapcomp.inf.
            try
            {
                //check by inf file exist
                result = File.Exists(Path.GetDirectoryName(BaseDriverDetection.GetServiceInstallPath("HPSysInfoCap")).Replace(@"\x64", "") + @"\hpcustomcapcomp.inf");
                OMENEventSource.Log.Info($"InFusionInstalled() result = {result}");
            }
            catch (Exception exp)
            {
                OMENEventSource.Log.Info("InFusionInstalled() Exception =" + exp.Message);
            }
            return result;
        }
    }
}
