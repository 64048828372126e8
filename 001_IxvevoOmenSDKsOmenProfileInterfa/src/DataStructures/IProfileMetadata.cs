/*
 * Declares the metadata a profile carries: ID, name, icon path, custom-icon flag and icon change
 * time, linked app list, selection, persistence and default flags, and creation time, plus the
 * ToJson, Serialize, InitFrom and DiscardSerialization operations.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructures
{
    public interface IProfileMetadata
    {
        string Id { get; set; }
        string Name { get; set; }
        string IconPath { get; set; }
        bool IsIconCustom { get; set; }
        long IconChangeTimestamp { get; set; }
        List<string> AppList { get; set; }
        bool IsManualSelected { get; set; }
        bool LegacyIsPersistent { get; set; }
        long CreatedTime { get; set; }
        bool IsDefault { get; set; }
        string ToJson();
        bool Serialize(bool updateTimestamp = true);
        void InitFrom(string srcProfile);
        bool DiscardSerialization();
    }
}
