/*
 * Exposes per-user profile settings and profile persistence through an injected profile provider.
 * Each user-scoped call first resolves the current user id from ProfileStorageUtility, then reads
 * or writes the provider's user-level properties under fixed keys for the desktop-mode profile id
 * and manual profile mode, or the persistent profile. The profile save, load, copy and delete
 * members forward to the static ProfileStorage helpers, and CreateProfile to ProfileFactory.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Logger;
using Ixvevo.Omen.SDKs;
using System.Collections.Generic;


namespace IXVEVO.Omen.Features.Services.Profiles.Common.Storage
{
    public class ProfileProviderUtility: IProfileProviderUtility
    {
        private IProfileProvider _profileProvider;

        public ProfileProviderUtility(IProfileProvider profileProvider)
        {
            _profileProvider = profileProvider;
        }
        #region setting/getting persistent profile
        
        public string GetPersistentProfileId()
        {
            this.LogInfo(nameof(GetPersistentProfileId));
            var userId = ProfileStorageUtility.GetUserId();            
            // The factory's default profile name is passed alongside the user id when looking up
            // the persistent profile.
            return _profileProvider.GetPersistentProfile(userId, ProfileFactory.DefaultProfileName);
        }

        public void UpdatePersistentProfile(string profileId)
        {
            this.LogInfo(nameof(UpdatePersistentProfile));
            // Null is normalized to an empty string before reaching the provider.
            profileId = string.IsNullOrEmpty(profileId) ? string.Empty : profileId;
            var userId = ProfileStorageUtility.GetUserId();
            _profileProvider.SetPersistentProfile(userId, profileId);
        }

        public void ClearPersistentProfile()
        {
            this.LogInfo(nameof(ClearPersistentProfile));
            // Clearing is just storing an empty id.
            UpdatePersistentProfile(string.Empty);
        }

        #endregion

        #region setting/getting DesktopModeProfileId

        internal readonly string PROFILE_DESKTOP_MODE_KEY = "DesktopModeProfileId";

        public string DesktopModeProfileId
        {
            get
            {
                this.LogInfo("get " + nameof(DesktopModeProfileId));

                var dmProfileId = GetValueFromUserProperties(PROFILE_DESKTOP_MODE_KEY);
                // Only a non-empty string counts; a missing key, a non-string value or an empty
                // string all yield System.Guid.Empty as a string.
                if (dmProfileId != null && dmProfileId is string
                    && !string.IsNullOrEmpty(dmProfileId as string))
                {
                    return dmProfileId as string;
                }
                return System.Guid.Empty.ToString();
            }
            set
            {
                this.LogInfo("set " + nameof(DesktopModeProfileId));

                var shouldDelete = false;
                // A null or empty value asks the provider to delete the key rather than store it.
                if (string.IsNullOrEmpty(value))
                {
                    shouldDelete = true;
                }
                UpdateUserProperties(new KeyValuePair<string, object>(PROFILE_DESKTOP_MODE_KEY, value), shouldDelete);
            }
        }

        #endregion

        #region code for profile mode
        private readonly string PROFILE_MODE_MANUAL_KEY = "ProfileModeManual";

        public bool IsManualProfileMode()
        {
            this.LogInfo(nameof(IsManualProfileMode));

            //for active profile default is auto as of now
            bool isManual = false;
            var value = GetValueFromUserProperties(PROFILE_MODE_MANUAL_KEY);
            // An absent key means automatic mode; otherwise the stored value's text is parsed as
            // an integer and only 1 means manual, so 0 or 2 give false.
            if (value != null)
            {
                isManual = (int.Parse(value.ToString()) == 1);
            }
            this.LogInfo(nameof(IsManualProfileMode) + " " + isManual.ToString());

            return isManual;
        }

        public void SetManualProfileMode(bool isManualMode)
        {
            this.LogInfo(nameof(SetManualProfileMode));

            // Stored as 1 or 0 rather than a bool, matching the integer parse in
            // IsManualProfileMode.
            UpdateUserProperties(new KeyValuePair<string, object>(PROFILE_MODE_MANUAL_KEY, isManualMode ? 1 : 0), false);
        }

        #endregion

        #region helper functions

        public virtual object GetValueFromUserProperties(string key)
        {
            object value = null;
            // Any provider failure is logged and turns into a null return, so callers see it as a
            // missing key.
            try
            {
                var userId = ProfileStorageUtility.GetUserId();
                var userLevelProp = _profileProvider.GetAllProfiles(userId, ProfileFactory.DefaultProfileName).UserLevelProfileProperties;
                if(userLevelProp != null && userLevelProp.ContainsKey(key))
                {
                    value = userLevelProp[key];
                }
                this.LogInfo($"{nameof(GetValueFromUserProperties)} {key} {value??"NULL"}");
            }
            catch(System.Exception ex)
            {
                this.LogInfo($"{nameof(GetValueFromUserProperties)} {key} {ex.ToString()}");
            }

            return value;
        }

        public virtual void UpdateUserProperties(KeyValuePair<string, object> propertyToUpdate, bool shouldDelete)
        {
            this.LogInfo(nameof(UpdateUserProperties));

            var userId = ProfileStorageUtility.GetUserId();

            var profiles = _profileProvider.GetAllProfiles(userId, ProfileFactory.DefaultProfileName);
            var userLevelProperties = profiles.UserLevelProfileProperties;
            // The provider applies the change for the current user id; shouldDelete true removes
            // the key instead of setting it.
            _profileProvider.UpdateUserProperties(userId, propertyToUpdate, shouldDelete);
        }

        #endregion

        #region IProfileStorage
        public bool SaveProfile(IProfile profile, bool updateTimestamp = true)
        {
            this.LogInfo("Saving profile " + profile.Id);
            // Delegates to the static ProfileStorage helpers, which create their own storage
            // through ProfileFactory.
            return ProfileStorage.SaveProfile(profile, updateTimestamp);
        }

        public IProfile LoadProfile(string profileId)
        {
            return ProfileStorage.LoadProfile(profileId);
        }

        public bool CopyProfile(string srcId, string dstId)
        {
            return ProfileStorage.CopyProfile(srcId, dstId);
        }

        public bool DeleteProfile(Profile profile)
        {
            return ProfileStorage.DeleteProfile(profile);
        }

        public IProfile CreateProfile(string profileId)
        {
            return ProfileFactory.CreateProfile(profileId);
        }

        #endregion
    }
}
