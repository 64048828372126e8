namespace IXVEVO.Omen.Features.Services.Games.Common.GameList.Models
{
    /// <summary>
    /// Values for PlatformSyncData.Status (stored as int). The platform linking helper (019) marks a freshly
    /// linked platform whose owned games still need their metadata fetched.
    /// </summary>
    public enum SyncStatus
    {
        FetchGameMetadata
    }
}
