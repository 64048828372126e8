using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum;
using IXVEVO.Omen.AccessoryMouseSettingModuleV2.Enums;
using System.Collections.Generic;

namespace IXVEVO.Omen.AccessoryMouseSettingModuleV2.Converter
{
    public static class PollingRateConverter
    {
        /// <summary>
        /// ui2sdk maps the on-screen enum to the device level, and sdk2ui maps back.
        /// </summary>
        private static Dictionary<PollingRate, ReportRateLv> _reportRateDictionary_ui2sdk;
        private static Dictionary<ReportRateLv, PollingRate> _reportRateDictionary_sdk2ui;
        public static Dictionary<PollingRate, ReportRateLv> ReportRateDictionary_ui2sdk
        {
            get 
            {
                // Built on first read and cached. Later reads return the same dictionary instance,
                // so caller edits persist for all users.
                if (_reportRateDictionary_ui2sdk == null)
                {
                    _reportRateDictionary_ui2sdk = Core.Common.Utilities.EasyDictionaryBuildingHelper<PollingRate, ReportRateLv>.EnumDictionaryBuilder(true);
                }
                return _reportRateDictionary_ui2sdk;
            }
        }

        public static Dictionary<ReportRateLv,PollingRate> ReportRateDictionary_sdk2ui
        {
            get
            {
                if (_reportRateDictionary_sdk2ui == null)
                {
                    _reportRateDictionary_sdk2ui = Core.Common.Utilities.EasyDictionaryBuildingHelper<ReportRateLv, PollingRate>.EnumDictionaryBuilder(true);
                }
                return _reportRateDictionary_sdk2ui;
            }
        }
    }

    public static class LiftDistanceConverter
    {
        private static Dictionary<LiftoffDistance, LiftCutOffLv> _liftDistanceDictionary_ui2sdk;

        private static Dictionary<LiftCutOffLv, LiftoffDistance> _liftDistanceDictionary_sdk2ui;

    }
}
