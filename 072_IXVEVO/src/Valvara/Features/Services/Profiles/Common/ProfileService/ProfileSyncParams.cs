/*
 * Pairs a sync trigger with its string payload for profile sync.
 */
namespace IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService
{
    public class ProfileSyncParams
    {
        public ProfileSyncTrigger Tigger { get; set; }
        public string Data { get; set; }
    }
}
