using System;
using System.Linq;
using System.ServiceProcess;

namespace IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CommonUtilities
{
    public static class CommonUtility
    {
        private const string DriverServiceName = "HPReadHWData";

        /// <summary>
        /// True when the HPReadHWData hardware-access driver is installed as a service.
        /// </summary>
        public static bool IsDriverInstalled()
        {
            try
            {
                return ServiceController.GetDevices().Concat(ServiceController.GetServices())
                    .Any(s => s.ServiceName.Equals(DriverServiceName, StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("CommonUtility.IsDriverInstalled: " + ex.Message);
                return false;
            }
        }
    }
}
