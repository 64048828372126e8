namespace IXVEVO.Omen.Features.Services.Profiles.Common
{
    /// <summary>
    /// Per-user settings of the profile screens.
    /// </summary>
    public interface IGameProfileStore
    {
        bool TutorialCompleted { get; set; }
        bool HasProfilesTipBeenSeen { get; set; }
        string ProfileSortOrderBy { get; set; }
        string GameSortOrderBy { get; set; }
        bool IsCloudSyncEnabled { get; set; }
    }
}
