/*
 * Builds the backslash-separated storage paths used by profile storage and tracks the current user
 * id. The user id is a static cached string filled from the auth provider's token through
 * HttpRequestHelper, falling back to System.Guid.Empty as a string when no id comes back; every
 * path builder calls GetUserId, so the first path build may trigger that lookup. UserDataStorage
 * is a ProfileStorage variant rooted at the user's UserData key instead of a profile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Profiles.Common.CloudProfiles;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Logger;
using Ixvevo.Omen.SDKs;
using Ixvevo.Omen.SDKs.OmenProfilesBackend;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.Storage
{
    #region sync
    public class ProfileStorageUtility : IProfileStorageUtility
    {
        private static string UserData
        {
            get { return "UserData"; }
        }
        public static void UpdateUserId()
        {
          // Forces a fresh lookup even when an id is already cached.
          SetUserIdFromAuthProvider(true);
        }
        public static void UpdateUserIdToDefault()
        {
            // Resets without contacting the auth provider; the next GetUserId returns this value
            // as is, since it is not empty.
            UserId = System.Guid.Empty.ToString();
            OMENEventSource.Log.Info("UpdateUserIdToDefault " + UserId);
        }
        public string GetUserIdNotStatic()
        {
            return GetUserId();
        }
        public static string InitUserIdFromAuthData()
        {
            SetUserIdFromAuthProvider(true);
            OMENEventSource.Log.Info("Profile InitUserIdFromAuthData " + UserId);
            return UserId;
        }

        public static string GetUserId()
        {
            if (String.IsNullOrEmpty(UserId))
            {
                // A fallback is set first, then a forced lookup overwrites it with the fetched id
                // or the same fallback.
                UserId = System.Guid.Empty.ToString();
                SetUserIdFromAuthProvider(true);
            }

            return UserId;
        }

        public static string GetSubKeyInProfile(string moduleId, string subKey, string profileId = "")
        {
            // An explicit profileId wins; otherwise ProfileManager's current profile id is used.
            string profile_id = String.IsNullOrEmpty(profileId) ? ProfileManager.Instance.CurrentProfile.Id : profileId;
            return Path.Combine(new string[] { "OmenProfile", GetUserId(), profile_id, moduleId, subKey });
        }

        public static string GetSubKeyInProfile(string subKey)
        {
             var path = new string[] { "OmenProfile", GetUserId(), subKey };
            OMENEventSource.Log.Info("GetSubkeyInProfile " + Path.Combine(path) + " with subkey " + subKey);

            return Path.Combine(path);
        }

        public static string GetSubKeyInLegacy(string moduleId, string subKey)
        {
            // The legacy layout is just module and sub key, with no user or profile prefix.
            return Path.Combine(moduleId, subKey);
        }

        public static string GetSubKeyInUserData(string moduleId, string subKey)
        {
            // Example: module Fan and sub key Curve give OmenProfile\<userId>\UserData\Fan\Curve.
            return Path.Combine(new string[] { "OmenProfile", GetUserId(), UserData, moduleId, subKey });
        }

        public static string GetProfileImagePath(string profileId)
        {
            var rootStoragePath = Path.Combine(OCCCommonStore.LocalAppDataPath, "ProfileImages");
            // Only the image root is created on demand; the per-user and per-profile folders are
            // combined into the path, not created.
            if (!Directory.Exists(rootStoragePath))
            {
                Directory.CreateDirectory(rootStoragePath);
            }

            var userId = GetUserId();
            var profileImgPath = Path.Combine(rootStoragePath, userId, profileId);

            return profileImgPath;
        }


        /// <summary>
        /// Breaks the passed profilePath, into components of ProfilePathElements
        /// that maps the components of the path.
        /// 
        /// The profilePath must contain at least 4 Components,
        /// For eg, OmenProfile\&lt;userId&gt;\&lt;profileId&gt;\&lt;moduleId&gt;\...\&lt;dataName&gt;
        /// featureId is the path without its last component when a dataName is present.
        /// </summary>
        public static ProfilePathElements BreakProfilePathIntoComponents(string profilePath)
        {
            /// moduleName is always "OmenProfile"
            /// Any string that does not meet the minimum components count will return
            /// null pathComponents
            var pathComponents = profilePath.Split('\\');
            var lenPathComponents = pathComponents.Length;
            // Rejects paths lacking the OmenProfile key prefix or with fewer than four components.
            if (!profilePath.StartsWith(CloudProfileHelper.StartOfOmenProfileKey) || 
                lenPathComponents < 4)
            {
                return null;
            }

            bool hasDataName = (lenPathComponents > 5) ? true : false;

            var featureIdComponents = hasDataName ? 
                new List<string>(pathComponents).GetRange(0, lenPathComponents- 1).ToArray():
                new List<string>(pathComponents).GetRange(0, lenPathComponents).ToArray();

            var breakupPath = new ProfilePathElements
            {
                userId = pathComponents[1],
                profileId = pathComponents[2],
                moduleId = pathComponents[3],
                featureId = Path.Combine(featureIdComponents),
                dataName = hasDataName ?
                    pathComponents[lenPathComponents -1] :
                    string.Empty
            };
            return breakupPath;
        }

        private static void SetUserIdFromAuthProvider(bool hasChanged = false)
        {
            OMENEventSource.Log.Info($"SetUserIdFromAuthProvider");

            // The non-short-circuit | evaluates both sides; an empty id or hasChanged triggers a
            // lookup, and the check repeats under the lock so concurrent callers fetch one at a
            // time.
            if (String.IsNullOrEmpty(UserId) | hasChanged)
            {
                lock (_userIdLock)
                {
                    if (String.IsNullOrEmpty(UserId) | hasChanged)
                    {
                        HttpRequestHelper.IdentifyWelvavelUserId(new OCCAuthProvider().GetToken(), out var userId, out var _);

                        // A missing or empty id from the token becomes the Guid.Empty string, so
                        // UserId is not left empty here.
                        UserId = string.IsNullOrEmpty(userId) ? System.Guid.Empty.ToString() : userId;
                        OMENEventSource.Log.Info("UserID Set to " + UserId);
                    }
                }
            }
        }

        private static string UserId { get; set; } = String.Empty;

        private static readonly object _userIdLock = new object();
    }

    public class ProfilePathElements
    {
        public string userId;
        public string profileId;
        public string moduleId;
        public string featureId;
        public string dataName;
    }

    class UserDataStorage : ProfileStorage
    {
        public UserDataStorage(string module, IStorage impl, ILegacyProfileHandler legacyProfileHandler)
           : base(module, impl, legacyProfileHandler)
        {
        }
        /// <summary>
        /// Skips the profile id segment, so user data is shared by all of the user's profiles.
        /// </summary>
        protected override string UpdateSubKey(string subKey)
        {
            return ProfileStorageUtility.GetSubKeyInUserData(moduleId, subKey);
        }
    }
    #endregion
}
