/*
 * Defines what the mouse-lighting UI needs from the model: load data, read the live cache and an
 * origin copy, apply or resend zones, save settings, and detect edits not yet applied, per zone or
 * per mode.
 */
#region Using Directives

using System.Collections.Generic;
using static IXVEVO.Omen.AccessoryMouseLightingModule.Models.AccessoryMouseLightingConsts;

#endregion Using Directives

namespace IXVEVO.Omen.AccessoryMouseLightingModule.Models
{
    public interface IAccessoryMouseLightingControlModel
    {
        void InitializeMouseData();
        Dictionary<Zone, ZoneData> GetCacheDataCollection();

        Dictionary<Zone, ZoneData> GetOriginDataCollection();

        Zone GetUserLastApplyZone();
        void SaveSettingsToRegistry(Zone zone);

        bool SetEffect(Zone zone);

        void ResetTwoZoneEffect();
        bool IsDifferentWithOriginData(Zone zone);
        bool IsDifferentWithOriginData(Zone zone, MouseMode mode);
    }
}
