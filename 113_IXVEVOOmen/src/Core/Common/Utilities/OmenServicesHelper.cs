/*
 * Checks which of a fixed set of Windows services are not running and reports them for display.
 * HPServices maps each service name to a display name. GetHpNonWorkingServices can narrow that set
 * to the names a caller passes. It then queries each service through Utility.GetServiceStatus and
 * returns the display names of those neither running nor starting, each paired with its status.
 * GetStoppedServices turns such a result into a newline-separated list of only the stopped ones.
 */
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Logger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    /// <summary>
    /// OmenServicesHelper
    /// </summary>
    public static class OmenServicesHelper
    {
        #region Define

        public const string SERVICES_MSC = @"C:\Windows\System32\services.msc";
        /// <summary>
        /// FUSION_SERVICE is not a key in HPServices, so GetHpNonWorkingServices never checks it.
        /// </summary>
        public static string FUSION_SERVICE => "HPSysInfoCap";
        public static string OMEN_SERVICE => "HPOmenCap";
        public static string APP_HELPER_SERVICE => "HPAppHelperCap";
        public static string NETWORK_SERVICE => "HPNetworkCap";

        /// <summary>
        /// key: service name;value: service current status
        /// </summary>
        public static Dictionary<string, ServiceStatus> GetHpNonWorkingServices(List<string> serviceList = null)
        {
            Dictionary<string, ServiceStatus> nonWorkingServices = new Dictionary<string, ServiceStatus>();
            // Copying the shared dictionary lets the filtering below remove entries without
            // touching HPServices.
            Dictionary<string, string> hpServices = new Dictionary<string, string>(HPServices);
            if (serviceList != null)
            {
                // Any key not in serviceList is removed from a local copy of HPServices,
                // so the shared dictionary keeps the full set for later calls.
                List<string> hpServiceNames = hpServices.Keys.ToList();
                // Example: if serviceList holds only OMEN_SERVICE, the other two names stay in
                // hpServiceNames and are removed on the next line.
                hpServiceNames.RemoveAll(x => serviceList.Contains(x));
                hpServiceNames.ForEach(x => hpServices.Remove(x));
                OMENEventSource.Log.Info("GetHpNonWorkingServices: hpServices.Keys=" + string.Join(",", hpServices.Keys));
            }

            foreach (var item in hpServices)
            {
                ServiceStatus status = Utility.GetServiceStatus(item.Key);
                // Any status other than Running or StartPending counts as not working, so pending
                // stops and stopped services are both reported.
                if (status != ServiceStatus.Running && status != ServiceStatus.StartPending)
                {
                    // The result is keyed by display name (the dictionary value), not by service
                    // name, so it can go straight into user-facing text.
                    nonWorkingServices.Add(item.Value, status);
                }
            }
            OMENEventSource.Log.Info("GetHpNonWorkingServices: nonWorkingServices=" + string.Join(",", nonWorkingServices.Keys));
            return nonWorkingServices;
        }

        public static string GetStoppedServices(Dictionary<string, ServiceStatus> nonWorkingServices)
        {
            string stoppedServiceList = string.Empty;
            // Only Stoped entries are listed, each with a newline before it. For example, stopped
            // services A and B give "\nA\nB", and an input with none gives an empty string.
            foreach (KeyValuePair<string, ServiceStatus> item in nonWorkingServices.Where(item => item.Value == ServiceStatus.Stoped))
            {
                stoppedServiceList += $"\n{item.Key}";
            }

            return stoppedServiceList;
        }

        /// <summary>
        /// The keys are the names passed to Utility.GetServiceStatus, and the values are the labels
        /// that appear in GetHpNonWorkingServices results.
        /// </summary>
        public static Dictionary<string, string> HPServices { get; } = new Dictionary<string, string>
        {
            { OMEN_SERVICE, "IXVEVO Omen HSA Service" },
            { APP_HELPER_SERVICE, "IXVEVO App Helper HSA Service" },
            { NETWORK_SERVICE, "IXVEVO Network HSA Service" }
        };

        #endregion
    }
}
