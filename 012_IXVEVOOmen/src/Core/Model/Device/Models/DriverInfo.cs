/*
 * Data records for the embedded driver catalog: each driver's enum, names and per-feature minimum
 * versions, filled field by field from JSON.
 */
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Model.Device.Models
{
    public class DriverInfo
    {
        public DriverEnumeration DriverEnum;
        public string DriverDescriptionName;
        public string DriverServiceName;
        public List<FeatureDriverInfo> DriverSupportVersion;
    }

    public class FeatureDriverInfo
    {
        public string FeatureName;
        public string CapVersion;
    }
}
