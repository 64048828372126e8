using IXVEVO.Omen.Core.Common.BiosOC;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CommonUtilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.UI.Common.Utilities
{
    /// <summary>
    /// Checks whether performance control can set power limits on this machine: the screens, the
    /// hotkey strip, the overlay plug-in and the games service ask it before offering the modes.
    /// </summary>
    public static class PerformanceControlUtility
    {
        /// <summary>
        /// True when the module can work: the HPReadHWData driver check passes and memory integrity
        /// does not block it. Runs off the caller's thread, since the driver check queries services.
        /// </summary>
        public static Task<bool> ValidateModule()
        {
            return Task.Run(() =>
            {
                var isMsrDriverInstalled = CommonUtility.IsDriverInstalled();
                return RunMsrDriverCheck(isMsrDriverInstalled) && MemoryIntegrityCheck(isMsrDriverInstalled);
            });
        }

        /// <summary>
        /// The driver is needed only on Intel notebooks without firmware (WMI) power control, the
        /// case in which the background service has no other way to set PL1.
        /// </summary>
        public static bool RunMsrDriverCheck(bool isMsrDriverInstalled)
        {
            return isMsrDriverInstalled || DeviceModel.IsDesktop || !PerformanceControlHelper.IsIntelPlatform || BiosOCHelper.IsWmiSupport;
        }

        /// <summary>
        /// Windows memory integrity (VBS) keeps the driver from being used, so the check fails only
        /// when it is on and the driver is not already installed.
        /// </summary>
        public static bool MemoryIntegrityCheck(bool isMsrDriverInstalled)
        {
            return isMsrDriverInstalled || !UtilitySingleton.Instance.IsVBSEnable;
        }

        /// <summary>
        /// The general start-up sanity check; a missing driver is shown by the driver-check panel
        /// instead, so it is only logged here.
        /// </summary>
        public static async Task RunSanityCheck(bool isMsrDriverInstalled, StartupSanityCheckControlViewModel sanityCheckVM)
        {
            OMENEventSource.Log.Info($"PerformanceControlUtility.RunSanityCheck isMsrDriverInstalled={isMsrDriverInstalled}");
            await SanityCheckUtilities.RunSanityCheck(sanityCheckVM).ConfigureAwait(false);
        }
    }
}
