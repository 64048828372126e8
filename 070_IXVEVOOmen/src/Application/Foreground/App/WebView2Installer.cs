using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Application.Foreground.App
{
    /// <summary>
    /// Installs the WebView2 runtime at startup when the machine lacks it, so the web views of the
    /// app can be created.
    /// </summary>
    internal sealed class WebView2Installer
    {
        // Microsoft's evergreen bootstrapper, expected beside the app, and its silent-install
        // arguments. value not given by any file; check on hardware
        private const string BOOTSTRAPPER_FILE_NAME = "MicrosoftEdgeWebview2Setup.exe";
        private const string BOOTSTRAPPER_ARGUMENTS = "/silent /install";

        private readonly ISystemInfoUtil _systemInfoUtil;

        public WebView2Installer(ISystemInfoUtil systemInfoUtil)
        {
            _systemInfoUtil = systemInfoUtil;
        }

        /// <summary>
        /// Does nothing when the runtime is already installed, the bootstrapper is missing or there
        /// is no network (the bootstrapper downloads the runtime).
        /// </summary>
        public async Task InstallWebView2RuntimeIfNeededTask()
        {
            if (_systemInfoUtil.IsWebView2ControlSupported())
            {
                this.LogInfo("WebView2 runtime is installed.");
                return;
            }

            var bootstrapperPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, BOOTSTRAPPER_FILE_NAME);
            if (!_systemInfoUtil.DoesFileExits(bootstrapperPath) || !_systemInfoUtil.IsNetworkAvailable())
            {
                this.LogInfo($"WebView2 runtime missing; not installing (bootstrapper {bootstrapperPath}, network {_systemInfoUtil.IsNetworkAvailable()}).");
                return;
            }

            using (var process = Process.Start(new ProcessStartInfo(bootstrapperPath, BOOTSTRAPPER_ARGUMENTS) { UseShellExecute = false, CreateNoWindow = true }))
            {
                await process.WaitForExitAsync().ConfigureAwait(false);
                this.LogInfo($"WebView2 runtime install finished with exit code {process.ExitCode}.");
            }
        }
    }
}
