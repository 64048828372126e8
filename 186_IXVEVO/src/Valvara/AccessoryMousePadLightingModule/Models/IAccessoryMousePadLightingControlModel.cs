/*
 * Contract for a model that keeps two settings dictionaries keyed by LedZone, an applied one and a
 * cached one, both generic over the settings type T. The clone methods copy one dictionary
 * wholesale onto the other. Apply, reset and discard each come in a selected-zone form and an
 * all-zones form. Load and save methods handle the settings and the backup mode, and
 * CompareSettings compares two settings values.
 */
using System.Collections.Generic;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Enums;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Models
{
    public interface IAccessoryMousePadLightingControlModel
    {
        LedZone SelectedZone { get; set; }
        // controls
        void RegSaveBackupModeForAllZones();
        LightingMode RegLoadBackupModeForSingleZone(LedZone zone);

        // clone on settings change
        Dictionary<LedZone, T> GetAppliedSettings<T>();

        Dictionary<LedZone, T> GetCachedSettings<T>();

        void CloneAppliedSettingsToCached();

        void CloneCachedSettingsToApplied();

        // for load
        bool RegLoadSettings<T>();

        void LoadFactorySettings<T>();
        // for save
        void RegSaveSettingsForAllZones<T>();
        /// <summary>
        /// Omitting the zone argument passes LedZone.Selected.
        /// </summary>
        void RegSaveSettingsForSingleZone<T>(LedZone zone = LedZone.Selected);

        // Light Apply
        void ApplyChangesForSelectedZone<T>();
        void ApplyChangesForAllZones<T>();
        // Light Reset
        void ResetToDefaultForSelectedZone<T>();
        void ResetToDefaultForAllZones<T>();
        // Light Discard
        void DiscardChangesForSelectedZone<T>();
        void DiscardChangesForAllZones<T>();
        // settings comparison
        bool CompareSettings<T>(T settings1, T settings2);
    }
}
