/*
 * Builds GameProfile wrappers around profiles. A missing icon path is replaced with the default
 * icon and marked as not custom, and the profile whose id matches the default profile id gets the
 * localized default name.
 */
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Features.Services.Profiles.Module.Utilities;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Model
{
    public class GameProfileFactory
    {
        public static IGameProfile CreateGameProfile()
        {
            return CreateGameProfile(ProfileFactory.CreateProfile());
        }

        public static IGameProfile CreateGameProfile(IProfile profile)
        {
            if (string.IsNullOrEmpty(profile.IconPath))
            {
                profile.IconPath = ProfileUtilities.DefaultProfileIconPath;
                profile.IsIconCustom = false;
            }

            if (profile.Id.Equals(ProfileManager.Instance.DefaultProfileId))
            {
                profile.Name = Properties.Resources.StringDefaultProfile;
            }
            return new GameProfile(profile);
        }

        /// <summary>
        /// A copy keeps only the source's icon path and custom-icon flag, and starts with an empty
        /// app list. A null name becomes an empty string. The blank profile that CreateGameProfile
        /// builds first is replaced by the new one.
        /// </summary>
        public static IGameProfile CopyGameProfile(IProfile profile, string profileName)
        {
            IGameProfile gameProfile = CreateGameProfile();
            if (profileName is null)
            {
                profileName = "";
            }
            gameProfile.Profile = ProfileFactory.CreateProfile(profileName, profile.IconPath, profile.IsIconCustom, new System.Collections.Generic.List<string>() { });
            return gameProfile;
        }
    }
}
