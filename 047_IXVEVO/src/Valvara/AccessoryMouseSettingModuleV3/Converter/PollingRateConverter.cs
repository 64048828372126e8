/*
 * Gives static, lazily built lookup tables between the UI PollingRate enum and the SDK
 * ReportRateLv enum, one for each direction. Each property builds its table through
 * EasyDictionaryBuildingHelper on first read and keeps it in a static field. Later reads return
 * that same instance, so all callers share one table per direction.
 */
using IXVEVO.Omen.AccessoryMouseSettingModuleV3.Enums;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.AccessoryMouseSettingModuleV3.Converter
{
    public static class PollingRateConverter
    {
        private static Dictionary<PollingRate, ReportRateLv> _reportRateDictionary_ui2sdk;
        private static Dictionary<ReportRateLv, PollingRate> _reportRateDictionary_sdk2ui;
        public static Dictionary<PollingRate, ReportRateLv> ReportRateDictionary_ui2sdk
        {
            get
            {
                // A null field means the table is not built yet; once assigned, it is not rebuilt
                // while the process runs.
                if (_reportRateDictionary_ui2sdk == null)
                {
                    _reportRateDictionary_ui2sdk =
                        EasyDictionaryBuildingHelper<PollingRate, ReportRateLv>.EnumDictionaryBuilder(true);
                }
                return _reportRateDictionary_ui2sdk;
            }
        }
        public static Dictionary<ReportRateLv, PollingRate> ReportRateDictionary_sdk2ui
        {
            get
            {
                if (_reportRateDictionary_sdk2ui == null)
                {
                    _reportRateDictionary_sdk2ui =
                        EasyDictionaryBuildingHelper<ReportRateLv, PollingRate>.EnumDictionaryBuilder(true);
                }
                return _reportRateDictionary_sdk2ui;
            }
        }
    }
}
