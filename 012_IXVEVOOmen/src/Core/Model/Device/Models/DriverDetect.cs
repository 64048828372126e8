/*
 * Decides whether the installed driver is new enough for a feature. The catalog's minimum
 * CapVersion for that feature is compared with the installed version read from the shared mapping.
 * Installed versions are parsed into integer arrays for OMEN and Fusion only, once per instance,
 * and cached.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.Core.Model.Device.Models
{
    public class DriverDetect : BaseDriverDetection
    {
        /// <summary>
        /// Built on first use per instance and not refreshed, so later changes to the shared
        /// mapping are not seen.
        /// </summary>
        private Dictionary<DriverEnumeration, int[]> _driversForChecking;

        private int[] GetDriverVersion(DriverEnumeration driverEnum)
        {
            int[] driverVersion = new int[4];
            this.LogInfo("Start GetDriverVersion");
            try
            {
                string driverVersionString = GetDriverVersionString(driverEnum);
                return Array.ConvertAll(driverVersionString.Split('.'), int.Parse);
            }
            catch (Exception e)
            {
                this.LogError("GetDriverVersion error " + e.Message);
            }
            return driverVersion;
        }
        /// <summary>
        /// Returns the mapped version, or "" when the description is not in the mapping. An enum
        /// with no catalog entry makes driverInfo null; that exception is caught and null is
        /// returned.
        /// </summary>
        public string GetDriverVersionString(DriverEnumeration driverEnum)
        {
            string driverVersion = null;
            this.LogInfo("Start GetDriverVersionString");
            DriverInfo driverInfo = DriverInfoLookupByType[driverEnum].FirstOrDefault();

            try
            {
                string driverDescriptionName = driverInfo.DriverDescriptionName;
                string driverVersionString = GetDriverVersionOrDefault(driverDescriptionName, "");
                this.LogInfo($"GetDriverVersionString:{driverEnum.ToString()}={driverVersionString}");
                return driverVersionString;
            }
            catch (Exception e)
            {
                this.LogError("GetDriverVersionString error " + e.Message);
            }
            return driverVersion;
        }
        private Dictionary<DriverEnumeration, int[]> GetDriversForChecking()
        {
            if(_driversForChecking == null)
            {
                _driversForChecking = new Dictionary<DriverEnumeration, int[]>();
                DriverEnumeration dtype = DriverEnumeration.OMEN;
                int[] driverVersion = GetDriverVersion(dtype);
                _driversForChecking.Add(dtype, driverVersion);
                dtype = DriverEnumeration.Fusion;
                driverVersion = GetDriverVersion(dtype);
                _driversForChecking.Add(dtype, driverVersion);
            }
            return _driversForChecking;
        }

        /// <summary>
        /// Returns true when the enum has no catalog entry. Otherwise the installed version must be
        /// at least the minimum for the named module, falling back to the "Default" feature entry.
        /// </summary>
        public bool IsDriverSupport(DriverEnumeration driver, string module)
        {
            DriverInfo driverInfo = DriverInfoLookupByType[driver].FirstOrDefault();
            if (driverInfo != null)
            {
                int[] driverVersion = new int[4];
                FeatureDriverInfo featureDriverInfo = driverInfo.DriverSupportVersion.FirstOrDefault(x => x.FeatureName.Equals(module));
                if (featureDriverInfo == null)
                {
                    featureDriverInfo = driverInfo.DriverSupportVersion.FirstOrDefault(x => x.FeatureName.Equals("Default"));
                }
                // Only the first three components of the two versions are compared, so the fourth
                // never decides the result.
                int[] driverSupportVersion = Array.ConvertAll(featureDriverInfo.CapVersion.Split('.'), int.Parse);
                GetDriversForChecking().TryGetValue(driver, out driverVersion);
                this.LogInfo($"IsDriverSupport: Module={module}, Driver={driver.ToString()}, SupportedVer={featureDriverInfo.CapVersion}, CurrVer={string.Join(".", driverVersion)}");
                // Installed driver version is less than supported version
                if (driverSupportVersion[0] > driverVersion[0]) return false;
                // Example: a minimum of 1.2.3 accepts an installed [1,2,3,0] or [1,3,0,0] but
                // rejects [1,2,2,9]. A missing driver parsed as zeros fails whenever the minimum's
                // major number is above 0.
                if (driverSupportVersion[0] == driverVersion[0])
                {
                    if(driverSupportVersion[1] > driverVersion[1]) return  false; 
                    if(driverSupportVersion[1] == driverVersion[1] && driverSupportVersion[2] > driverVersion[2]) return false;
                }
            }
            return true;
        }
    }
}
