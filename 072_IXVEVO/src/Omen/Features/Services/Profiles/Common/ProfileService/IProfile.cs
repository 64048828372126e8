using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService
{
    /// <summary>
    /// Profile metadata as the profile manager and the profile screens use it; saved through
    /// ProfileStorage.
    /// </summary>
    public interface IProfile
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
        bool IsDefault { get; }
        string ToJson();
        bool Serialize(bool updateTimestamp = true);
        void InitFrom(string srcId);
        bool DiscardSerialization();
    }
}
