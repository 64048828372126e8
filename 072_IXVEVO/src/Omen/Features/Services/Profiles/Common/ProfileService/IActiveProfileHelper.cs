namespace IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService
{
    /// <summary>
    /// Shared active-profile value that the background writes and every process reads.
    /// </summary>
    public interface IActiveProfileHelper
    {
        string GetActiveProfile();
        void SetActiveProfile(string profileId);
    }
}
