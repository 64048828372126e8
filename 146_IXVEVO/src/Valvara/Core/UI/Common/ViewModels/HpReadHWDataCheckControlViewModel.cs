/*
 * Shows a prompt while a hardware-data driver is not installed, installs it and then watches for
 * the install to land. InstallDriverAndCheck or the Update button starts an install, and
 * CheckDriverInstallWithDelay then polls on a background thread. The poll sets ControlVisibility,
 * raises DriverInstalledEvent once the driver is found, and always ends by telling the overlay
 * over a named pipe whether the performance module validates. The install has two routes: a
 * launcher-started installer when DeviceModel.IsHP and IsFusionInstalled both hold, and otherwise
 * a copy of the driver files into the common application data folder, run from there.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CommonUtilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using Ixvevo.Bridge.Client.SDKs.LauncherSDK;
using Ixvevo.Bridge.Client.SDKs.LauncherSDK.Structs;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Trace = IXVEVO.Omen.Logger.Trace;
using OMENEventSource = IXVEVO.Omen.Core.Common.Utilities.OMENEventSource;
using IXVEVO.Omen.Core.Common.PipeUtility;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class HpReadHWDataCheckControlViewModel : BindableBase
    {
        private Visibility _controlVisibility;
        public Visibility ControlVisibility
        {
            get => _controlVisibility;
            set
            {
                this.LogInfo($"ControlVisibility={value}");
                // The button is re-enabled whenever Visible is set, so a later failed check
                // lets the user retry after a click disabled it.
                if (value == Visibility.Visible)
                {
                    // Reading UpdateButton here creates the button lazily if nothing has read it
                    // yet.
                    UpdateButton.MenuEnabled = true;
                }
                SetProperty(ref _controlVisibility, value);
            }
        }

        private MenuItem _updateButton;
        /// <summary>
        /// The button is built on first read and bound to UpdateCommand. Replacing it through the
        /// setter drops that binding unless the new item sets its own command.
        /// </summary>
        public MenuItem UpdateButton
        {
            get
            {
                if (_updateButton == null)
                {
                    _updateButton = new MenuItem()
                    {
                        MenuName = Resources.Text_Update,
                        MenuEnabled = true,
                        MenuCommand = UpdateCommand
                    };
                }
                return _updateButton;
            }
            set => SetProperty(ref _updateButton, value);
        }

        private DelegateCommand<string> _updateCommand;
        public DelegateCommand<string> UpdateCommand =>
            _updateCommand ?? (_updateCommand = new DelegateCommand<string>(OnUpdateClick));
        /// <summary>
        /// The button is disabled before anything else so that repeated clicks cannot start
        /// parallel installs. InstallDriverWithUAC waits for the installer to exit on the calling
        /// thread, so polling only starts afterwards.
        /// </summary>
        private void OnUpdateClick(string param)
        {
            UpdateButton.MenuEnabled = false;
            InstallDriverWithUAC();
            CheckDriverInstallWithDelay();
        }

        /// <summary>
        /// Raised from the polling continuation, not from the UI thread, so subscribers must
        /// marshal UI work themselves.
        /// </summary>
        public event Action DriverInstalledEvent;

        public HpReadHWDataCheckControlViewModel()
        {
            ControlVisibility = Visibility.Collapsed;
        }

        // Check the Driver Install State
        public bool InstallDriverAndCheck()
        {
            // InstallDriver returns true on every path, including after a caught exception. The
            // real install state comes from the polling that follows.
            var result = InstallDriver();
            CheckDriverInstallWithDelay();
            return result;
        }

        /// <summary>
        /// Polls up to 6 times at 5-second gaps, about 30 seconds at most, stopping early once the
        /// driver is found. Because the lambda is async, the dedicated thread ends at the first
        /// await, and the later steps continue on pool threads.
        /// </summary>
        private void CheckDriverInstallWithDelay()
        {
            var action = new ThreadStart(async () =>
            {
                for (int i = 0; i < 6; i++)
                {
                    await Task.Delay(5000);
                    var isInstalled = CommonUtility.IsDriverInstalled();
                    // This can be set from a non-UI thread. When it is set to Visible, its setter
                    // re-enables the Update button.
                    ControlVisibility = isInstalled ? Visibility.Collapsed : Visibility.Visible;
                    if (isInstalled)
                    {
                        DriverInstalledEvent?.Invoke();
                        break;
                    }
                }
                // Runs whether or not the driver was found, so the overlay is updated even after
                // all six checks fail.
                await Task.Delay(500);
                await IsAvailableUpdateToOverlay();
            });
            new Thread(action) { IsBackground = true, Priority = ThreadPriority.BelowNormal }.Start();
        }

        private bool InstallDriver()
        {
            try
            {
                // An installed driver skips both install routes.
                if(CommonUtility.IsDriverInstalled())
                {
                    return true;
                }
                if (DeviceModel.IsHP)
                {
                    if (IsFusionInstalled())
                    {
                        OMENEventSource.Log.Info($"InstallDriver() try to install driver (IXVEVO)");
                        // Example: for an assembly in C:\Apps\OmenCommandCenterApp\bin, the prefix
                        // is C:\Apps and the result is
                        // C:\Apps\OmenCommandCenterApp\HPReadHWData\InstallHPReadHWData.exe. If
                        // the marker folder is absent, the index falls back to 0 and the path
                        // starts at \OmenCommandCenterApp.
                        var currentPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                        var index = currentPath.LastIndexOf(@"\OmenCommandCenterApp");
                        string wholePath = currentPath.Substring(0, index >= 0 ? index : 0) + @"\OmenCommandCenterApp\HPReadHWData\InstallHPReadHWData.exe";
                        OMENEventSource.Log.Info($"InstallHPReadHWData={wholePath}");
                        // Task.Run(...).Result blocks the caller until the launcher call returns.
                        var result = Task.Run(async () =>
                        {
                            return await LauncherHelper.CreateProcess(wholePath, true, false);
                        }).Result;
                        OMENEventSource.Log.Info($"InstallDriver() RpcClientResult = {result.RpcClientResult.Status}, LaunchedPid = {result.Result.LaunchedPid} , ProcessExitEode = {result.Result.ProcessExitEode}");
                    }
                    else
                    {
                        OMENEventSource.Log.Info($"InstallDriver() try to install driver (IXVEVO , without Fusion)");
                        InstallDriverWithUAC();
                    }
      
                }
                else
                {
                    OMENEventSource.Log.Info($"InstallDriver() try to install driver (non-IXVEVO)");
                    InstallDriverWithUAC();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, and the method still falls through to
                // return true.
                OMENEventSource.Log.Info($"InstallDriver() Exception ={ex.Message}");
            }

            return true;
        }

        /// <summary>
        /// The .inf file is looked for in the service's folder with "\x64" removed. Example:
        /// C:\Drv\x64\svc.sys gives C:\Drv\x64, then C:\Drv, then C:\Drv\hpcustomcapcomp.inf.
        /// Replace removes every "\x64" in the path, not only the last one. Any exception yields
        /// false. The method is virtual, so a subclass can override it.
        /// </summary>
        public virtual bool IsFusionInstalled()
        {
            bool isFusionInstalled = false;
            try
            {
                // get HPSysInfoCap installation path
                string installPath = BaseDriverDetection.GetServiceInstallPath("HPSysInfoCap");
                string directoryPath = Path.GetDirectoryName(installPath);
                string parentDirectory = directoryPath.Replace(@"\x64", "");
                string infPath = parentDirectory + @"\hpcustomcapcomp.inf";
                isFusionInstalled = File.Exists(infPath);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Info($"InFusionInstalled() Exception ={ex.Message}");
            }

            return isFusionInstalled;
        }

        /// <summary>
        /// The installer runs from the folder that CopyDriverFiles has just filled. If the copy
        /// failed, Process.Start usually throws, and the error is logged here.
        /// </summary>
        private void InstallDriverWithUAC()
        {
            CopyDriverFiles();
            try
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\IXVEVO\HPReadHWData";
                Process p = Process.Start(new ProcessStartInfo
                {
                    FileName = path + "\\OMENDriverInstaller.exe",
                    WindowStyle = ProcessWindowStyle.Hidden,
                });
                // The folder is deleted only after the installer exits, because deleting it
                // earlier would remove files still in use.
                p.WaitForExit();
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Info($"InstallDriverWithUI() Exception ={ex.Message}");
            }
        }

        /// <summary>
        /// Copies only the top-level files of the HPReadHWData folder next to the assembly,
        /// overwriting any existing copies. If a copy fails, the loop stops there, and files
        /// already copied stay in place.
        /// </summary>
        private void CopyDriverFiles()
        {
            try
            {
                string sourcePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"HPReadHWData");
                OMENEventSource.Log.Info($"CopyDriverFiles() sourcePath = {sourcePath}");
                string destinationPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\IXVEVO\HPReadHWData";
                if (!Directory.Exists(destinationPath))
                {
                    Directory.CreateDirectory(destinationPath);
                }
                var files = Directory.GetFiles(sourcePath);
                foreach (var f in files)
                {
                    string fileName = Path.GetFileName(f);
                    string destFile = Path.Combine(destinationPath, fileName);
                    File.Copy(f, destFile, true);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Info($"CopyDriverFiles() Exception ={ex.Message}");
            }
        }

        private async Task IsAvailableUpdateToOverlay()
        {
            var isAvailable = await PerformanceControlUtility.ValidateModule();
            this.LogInfo($"IsAvailableUpdateToOverlay, isAvailable = {isAvailable}");
            // SendParameter carries the result as "True" or "False".
            var perseusRev = new PerseusRevMsg()
            {
                FuncType = 21,
                SendParameter = isAvailable.ToString()
            };
            // The session id suffix sends the message only to the overlay pipe of the current
            // session.
            SendPipeMessageToOverlay("IXVEVO.Omen.Overlay.Plugin.PerformanceControlPlugin" + Process.GetCurrentProcess().SessionId, perseusRev);
		}

		/// <summary>
		/// Fire-and-forget: a new pipe client is created per message, the caller does not wait, and
		/// any fault of SendMsgAsync is not observed here.
		/// </summary>
		public void SendPipeMessageToOverlay(string pipeName, PerseusRevMsg message)
		{
			var pipePerformanceControlPlugin = new PipeClientV3(pipeName);
			Task.Run(() =>
			{
				return pipePerformanceControlPlugin.SendMsgAsync(message);
			});
		}
	}
}
