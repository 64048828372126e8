using System.Collections.Generic;

using System.Threading.Tasks;
using Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructure;
using Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructures;

namespace Ixvevo.Omen.SDKs
{
    /// <summary>
    /// This is used to query profile information saved in omnicore storage for a given user.
    /// </summary>
    public interface IProfileProvider
    {
        /// <summary>
        /// Return Current Userprofile.
        /// </summary>
        UserProfiles UserProfiles { get; }
        /// <summary>
        /// Get Active Profile for User
        /// </summary>
        /// <returns></returns>
        string GetActiveProfile();
        /// <summary>
        /// Update User Level Preference
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="keyValuePair"></param>
        /// <param name="shouldDelete"></param>
        /// <returns></returns>
        bool UpdateUserProperties(string userID, KeyValuePair<string, object> keyValuePair, bool shouldDelete);
        /// <summary>
        /// Update Profile. Be caution as not crash safety. Better use storage query directly to delete and update the new profile.
        /// Or delete the profile first then update the profile.
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="profile"></param>
        /// <returns></returns>
        bool UpdateProfile(string userID, Profile profile);
        /// <summary>
        /// Delete Profile and try to revert the persistency state to default profile.
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="profileID"></param>
        /// <returns></returns>
        bool DeleteProfile(string userID, string profileID);
        /// <summary>
        /// Return Single Profile based on profile ID. Return null if profile does not exist.
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="profileID"></param>
        /// <returns></returns>
        Profile GetProfile(string userID, string profileID);
        /// <summary>
        /// Return All Profiles for a user. If there is no profile without default tag, return default profile based on defaultProfileName.
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="defaultProfileName"> If there is no default profile, choose one from it.</param>
        /// <returns></returns>
        UserProfiles GetAllProfiles(string userID, string defaultProfileName = null);
        /// <summary>
        /// Return Metadata of profile. Metadata of profile will store in separate folder. If error happens during read, will return profile without metadata instead.
        /// If there is no default profile, choose one from it.
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="defaultProfileName"> If there is no default profile, choose one from it.</param>
        /// <returns></returns>
        IList<IProfileMetadata> GetAllProfilesMetadata(string userID, string defaultProfileName = null);
        /// <summary>
        /// Return ProfileID which has persistency. IF none profile has persistency, select profileName as default profile.
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="defaultProfileName">make sure there is profileID with same name exist in storage, otherwise ingnore the name instead.</param>
        /// <returns></returns>
        string GetPersistentProfile(string userID, string defaultProfileName = null);
        /// <summary>
        /// Select one profile as default profile. Result of return is ambiguous.
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="persistentProfileID"></param>
        /// <returns></returns>
        bool SetPersistentProfile(string userID, string persistentProfileID);

        /// <summary>
        /// Update User Level Preference Async API
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="keyValuePair"></param>
        /// <param name="shouldDelete"></param>
        Task<bool> UpdateUserPropertiesAsync(string userID, KeyValuePair<string, object> keyValuePair, bool shouldDelete);

        /// <summary>
        /// Update Profile Async API. Be caution as not crash safety. Better use storage query directly to delete and update the new profile.
        /// Or delete the profile first then update the profile.
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="profile"></param>
        Task<bool> UpdateProfileAsync(string userID, Profile profile);

        /// <summary>
        /// Delete Profile Async API and try to revert the persistency state to default profile.
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="profileID"></param>
        Task<bool> DeleteProfileAsync(string userID, string profileID);

        /// <summary>
        /// Return Single Profile based on profile ID. Return null if profile does not exist.
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="profileID"></param>
        Task<Profile> GetProfileAsync(string userID, string profileID);

        /// <summary>
        /// Return All Profiles for a user Async API. If there is no profile without default tag, return default profile based on defaultProfileName.
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="defaultProfileName"> If there is no default profile, choose one from it.</param>
        Task<UserProfiles> GetAllProfilesAsync(string userID, string defaultProfileName = null);

        /// <summary>
        /// Return Metadata of profile Async API. Metadata of profile will store in separate folder. If error happens during read, will return profile without metadata instead.
        /// If there is no default profile, choose one from it.
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="defaultProfileName"> If there is no default profile, choose one from it.</param>
        Task<IList<IProfileMetadata>> GetAllProfilesMetadataAsync(string userID,
            string defaultProfileName = null);

        /// <summary>
        /// Return ProfileID which has persistency. IF none profile has persistency, select profileName as default profile.
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="defaultProfileName">make sure there is profileID with same name exist in storage, otherwise ingnore the name instead.</param>
        Task<string> GetPersistentProfileAsync(string userID, string defaultProfileName = null);

        /// <summary>
        /// Select one profile as default profile. Result of return is ambiguous.
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="persistentProfileID"></param>
        Task<bool> SetPersistentProfileAsync(string userID, string persistentProfileID);
    }
}
