/*
 * Two static classes hold lookup tables between this module's UI enums and the mouse SDK levels,
 * with one table for each direction. Both polling-rate tables come from a shared helper that works
 * from the enum types. The lift-distance reverse table is built by inverting the forward table, so
 * the two lift tables stay consistent. Each table is created on its first property read and reused
 * after that.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum;
using IXVEVO.Omen.AccessoryMouseSettingModuleV2.Enums;
using System.Collections.Generic;

namespace IXVEVO.Omen.AccessoryMouseSettingModuleV2.Converter
{
    public static class PollingRateConverter
    {
        private static Dictionary<PollingRate, ReportRateLv> _reportRateDictionary_ui2sdk;
        private static Dictionary<ReportRateLv, PollingRate> _reportRateDictionary_sdk2ui;
        public static Dictionary<PollingRate, ReportRateLv> ReportRateDictionary_ui2sdk
        {
            get 
            {
                if (_reportRateDictionary_ui2sdk == null)
                {
                    // The table is built on first access and kept in the field. Later reads return
                    // the same instance, so a change made by one caller is seen by every other
                    // caller.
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
                    // This direction is built separately by the same helper rather than by
                    // inverting the table above.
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

        /// <summary>
        /// Low is the 2 mm cut-off and High the 3 mm one, as on the other mouse setting screens.
        /// </summary>
        public static Dictionary<LiftoffDistance, LiftCutOffLv> LiftDistanceDictionary_ui2sdk
        {
            get
            {
                if (_liftDistanceDictionary_ui2sdk == null)
                {
                    // Only two UI levels exist, so this forward table has exactly two entries.
                    _liftDistanceDictionary_ui2sdk = new Dictionary<LiftoffDistance, LiftCutOffLv>
                    {
                        { LiftoffDistance.Low, LiftCutOffLv.MM_2 },
                        { LiftoffDistance.High, LiftCutOffLv.MM_3 }
                    };
                }
                return _liftDistanceDictionary_ui2sdk;
            }
        }

        public static Dictionary<LiftCutOffLv, LiftoffDistance> LiftDistanceDictionary_sdk2ui
        {
            get
            {
                if (_liftDistanceDictionary_sdk2ui == null)
                {
                    // Levels other than MM_2 and MM_3 get no entry here, so an indexer lookup with
                    // them throws KeyNotFoundException.
                    _liftDistanceDictionary_sdk2ui = new Dictionary<LiftCutOffLv, LiftoffDistance>();
                    // Inverting the forward table means a mapping added there also appears here.
                    // Add throws if two UI values ever map to the same cut-off level.
                    foreach (var item in LiftDistanceDictionary_ui2sdk)
                    {
                        _liftDistanceDictionary_sdk2ui.Add(item.Value, item.Key);
                    }
                }
                return _liftDistanceDictionary_sdk2ui;
            }
        }
    }
}
