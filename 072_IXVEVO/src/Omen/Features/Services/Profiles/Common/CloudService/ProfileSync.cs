using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Profiles.Common.CloudProfiles;
using IXVEVO.Omen.Features.Services.Profiles.Common.CloudProfiles.ProfileDatabase;
using IXVEVO.Omen.Features.Services.Profiles.Common.GameProfile;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.CloudService
{
    /// <summary>
    /// Cloud profile sync of the background service. The first sync of an instance always merges:
    /// it downloads the cloud profiles and imports the newer values (ProfileImporter) before the
    /// local profiles are uploaded (ProfileExporter), so a new instance (after a logout) merges
    /// again. Syncs run one at a time.
    /// </summary>
    public class ProfileSync : IProfileSync
    {
        private static readonly SemaphoreSlim _syncLock = new SemaphoreSlim(1, 1);

        private readonly ProfileCloudApi _profileCloudApi;
        private readonly IGameProfileStore _gameProfileStore;
        private readonly ProfileDataRepository _profileDataRepository;
        private readonly IAuthorizationProvider _authorizationProvider;
        private bool _hasMerged;

        public ProfileSync()
            : this(new OCCAuthProvider(), new OCCCommonStore(), new GameProfileStore(), ProfileDataRepository.Instance)
        { }

        private ProfileSync(IAuthorizationProvider authProvider, IOCCCommonStore store, IGameProfileStore gameProfileStore, ProfileDataRepository profileDataRepository)
            : this(new ProfileCloudApi(authProvider, store), authProvider, gameProfileStore, profileDataRepository)
        { }

        // DI constructor
        internal ProfileSync(ProfileCloudApi profileCloudApi, IAuthorizationProvider authProvider, IGameProfileStore gameProfileStore, ProfileDataRepository profileDataRepository)
        {
            _profileCloudApi = profileCloudApi;
            _authorizationProvider = authProvider;
            _gameProfileStore = gameProfileStore;
            _profileDataRepository = profileDataRepository;
        }

        /// <inheritdoc />
        public Task<bool> SyncProfiles()
        {
            return SyncProfiles(ProfileSyncTrigger.PROFILE_SYNC_TRIGGER_CLOUD_SYNC);
        }

        /// <inheritdoc />
        public async Task<bool> SyncProfiles(ProfileSyncTrigger trigger, string data = null)
        {
            this.LogInfo($"ProfileSync: SyncProfiles trigger {trigger}");
            if (!CanSync())
            {
                return false;
            }

            await _syncLock.WaitAsync().ConfigureAwait(false);
            try
            {
                // Until this instance has merged, every trigger runs the full sync, so local data
                // never overwrites newer cloud data unmerged.
                if (!_hasMerged)
                {
                    return await FullSync().ConfigureAwait(false);
                }

                switch (trigger)
                {
                    case ProfileSyncTrigger.PROFILE_SYNC_TRIGGER_PROFILE_SYNC when !string.IsNullOrEmpty(data):
                        return await _profileCloudApi.PostProfiles(new List<CloudProfile> { ProfileExporter.Export(data, _profileCloudApi) }).ConfigureAwait(false);
                    case ProfileSyncTrigger.SubkeyDeleted:
                        return await SyncSubkeyDeleted(data).ConfigureAwait(false);
                    case ProfileSyncTrigger.SubValueChanged:
                        return await UploadDeletedValues().ConfigureAwait(false);
                    case ProfileSyncTrigger.MacroChanged:
                    case ProfileSyncTrigger.MacroDeleted:
                    case ProfileSyncTrigger.MacroUpdated:
                        return await _profileCloudApi.PostProfiles(new List<CloudProfile> { ProfileExporter.ExportMacros() }).ConfigureAwait(false);
                    case ProfileSyncTrigger.ModuleChanged:
                    case ProfileSyncTrigger.SettingUpdated:
                        return await UploadLocalProfiles().ConfigureAwait(false);
                    default:
                        return await FullSync().ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                this.LogError("ProfileSync: SyncProfiles failed, " + ex.Message);
                return false;
            }
            finally
            {
                _syncLock.Release();
            }
        }

        internal virtual bool CanSync()
        {
            if (!_gameProfileStore.IsCloudSyncEnabled)
            {
                this.LogInfo("ProfileSync: cloud sync is off, not synced");
                return false;
            }
            if (!Networking.IsInternetAvailable)
            {
                this.LogInfo("ProfileSync: offline, not synced");
                return false;
            }
            if (string.IsNullOrEmpty(_authorizationProvider.UserId))
            {
                this.LogInfo("ProfileSync: signed out, not synced");
                return false;
            }
            return true;
        }

        private async Task<bool> FullSync()
        {
            // Profiles deleted here while offline are deleted in the cloud first and are not
            // imported again.
            List<string> locallyDeletedProfiles = _profileDataRepository.GetDeletedProfileIds()
                .Where(id => !string.IsNullOrEmpty(id) && !id.Contains("\\")).ToList();
            foreach (string profileId in locallyDeletedProfiles)
            {
                if (await _profileCloudApi.DeleteProfile(profileId).ConfigureAwait(false))
                {
                    _profileDataRepository.DeleteProfile(ProfileStorageUtility.GetSubKeyInProfile(profileId));
                    _profileDataRepository.DeleteValue(profileId);
                }
            }

            List<CloudProfile> cloudProfiles = await _profileCloudApi.GetProfiles().ConfigureAwait(false);
            if (cloudProfiles == null)
            {
                this.LogInfo("ProfileSync: cloud profiles not received, not synced");
                return false;
            }

            await ProfileImporter.Import(cloudProfiles, _profileCloudApi, locallyDeletedProfiles).ConfigureAwait(false);
            _hasMerged = true;

            return await UploadLocalProfiles().ConfigureAwait(false);
        }

        private async Task<bool> UploadLocalProfiles()
        {
            List<Tuple<string, long>> deletedValues = _profileDataRepository.GetDeletedValues();
            List<CloudProfile> localProfiles = ProfileExporter.Export(_profileCloudApi);
            localProfiles.AddRange(ProfileExporter.ExportDeletedValues());

            bool synced = await _profileCloudApi.PostProfiles(localProfiles).ConfigureAwait(false);
            if (synced)
            {
                ClearDeletedValues(deletedValues);
            }
            return synced;
        }

        private async Task<bool> UploadDeletedValues()
        {
            List<Tuple<string, long>> deletedValues = _profileDataRepository.GetDeletedValues();
            List<CloudProfile> deletedProfiles = ProfileExporter.ExportDeletedValues();
            if (deletedProfiles.Count == 0)
            {
                return true;
            }

            bool synced = await _profileCloudApi.PostProfiles(deletedProfiles).ConfigureAwait(false);
            if (synced)
            {
                ClearDeletedValues(deletedValues);
            }
            return synced;
        }

        /// <summary>
        /// data is "path;timestamp" of a deleted storage key under a profile.
        /// </summary>
        private async Task<bool> SyncSubkeyDeleted(string data)
        {
            if (!TryParseSubkeyDeleted(data, out string path, out long timestamp))
            {
                return false;
            }

            ProfilePathElements components = ProfileStorageUtility.BreakProfilePathIntoComponents(path);
            if (string.IsNullOrEmpty(components?.profileId) || string.IsNullOrEmpty(components.moduleId))
            {
                return false;
            }

            bool synced = await _profileCloudApi.DeleteProfileFeature(components.moduleId, components.profileId, path, timestamp).ConfigureAwait(false);
            if (synced)
            {
                _profileDataRepository.DeleteValue(path);
            }
            return synced;
        }

        /// <summary>
        /// Splits "path;timestamp" at its last ';'.
        /// </summary>
        internal static bool TryParseSubkeyDeleted(string data, out string path, out long timestamp)
        {
            path = null;
            timestamp = 0;
            int separator = data?.LastIndexOf(';') ?? -1;
            if (separator <= 0 || !long.TryParse(data.Substring(separator + 1), out timestamp))
            {
                return false;
            }
            path = data.Substring(0, separator);
            return true;
        }

        private void ClearDeletedValues(List<Tuple<string, long>> deletedValues)
        {
            foreach (var deletedValue in deletedValues)
            {
                _profileDataRepository.DeleteValue(deletedValue.Item1);
            }
        }
    }
}
