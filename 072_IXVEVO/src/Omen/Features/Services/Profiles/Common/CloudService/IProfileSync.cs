using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.CloudService
{
    /// <summary>
    /// Syncs the current user's profiles with the cloud. The result tells whether the cloud was
    /// reached and took the changes; false means nothing was synced (sync off, offline, signed
    /// out or a failed request).
    /// </summary>
    public interface IProfileSync
    {
        /// <summary>
        /// Full sync: merge the cloud profiles into local storage, then upload the local ones.
        /// </summary>
        Task<bool> SyncProfiles();

        /// <summary>
        /// Sync for one change; data is the trigger's detail (a profile id, "path;timestamp", a
        /// device type name) or null.
        /// </summary>
        Task<bool> SyncProfiles(ProfileSyncTrigger trigger, string data = null);
    }
}
