/*
 * Two per-zone maps, applied and cached, of one settings type; both start empty.
 */
using System.Collections.Generic;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Enums;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Models
{
    public class SettingData<T>
    {
        public Dictionary<LedZone, T> AppliedSettings = new Dictionary<LedZone, T>();
        public Dictionary<LedZone, T> CachedSettings = new Dictionary<LedZone, T>();
    }
}
