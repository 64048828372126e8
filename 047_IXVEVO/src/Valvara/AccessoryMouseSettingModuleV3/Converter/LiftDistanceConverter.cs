/*
 * Turns one caller-supplied mapping from UI lift-off distances to SDK lift cut-off levels into a
 * forward and a reverse lookup table. The constructor copies each pair into both tables, and the
 * two read-only properties hand out the tables themselves, so edits made through them change this
 * converter's state.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using IXVEVO.Omen.AccessoryMouseSettingModuleV3.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessorySettings.Mouse;
using System;
using System.Collections.Generic;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMouseSettingModuleV3.Converter
{
    public class LiftDistanceConverter
    {
        private Dictionary<LiftoffDistance, LiftCutOffLv> _liftDistanceDictionary_ui2sdk;
        private Dictionary<LiftCutOffLv, LiftoffDistance> _liftDistanceDictionary_sdk2ui;
        /// <summary>
        /// Reversing the pairs needs every level in default_level to be distinct: a repeated level
        /// makes the second Add into the reverse table throw ArgumentException. A null map throws
        /// at the first foreach.
        /// </summary>
        public LiftDistanceConverter(Dictionary<LiftoffDistance, LiftCutOffLv> default_level) 
        {
            if (_liftDistanceDictionary_ui2sdk == null)
            {
                _liftDistanceDictionary_ui2sdk = new Dictionary<LiftoffDistance, LiftCutOffLv>();
                foreach (var item in default_level)
                    _liftDistanceDictionary_ui2sdk.Add(item.Key, item.Value);
            }
            if (_liftDistanceDictionary_sdk2ui == null)
            {
                _liftDistanceDictionary_sdk2ui = new Dictionary<LiftCutOffLv, LiftoffDistance>();
                foreach (var item in default_level)
                    _liftDistanceDictionary_sdk2ui.Add(item.Value, item.Key);
            }
        }
        public Dictionary<LiftoffDistance, LiftCutOffLv> LiftDistanceDictionary_ui2sdk { get => _liftDistanceDictionary_ui2sdk; }
        public Dictionary<LiftCutOffLv, LiftoffDistance> LiftDistanceDictionary_sdk2ui { get => _liftDistanceDictionary_sdk2ui; }
    }
}
