/*
 * Moves profile values between local storage and their cloud form, keeping a timestamp per value
 * in a profile data repository to decide which side wins. For upload, GetProfileValues reads each
 * value under a module key, encodes it as "Kind+data" (Base64 for byte arrays) and pairs it with
 * its timestamp under "cloudTimeUpdated". For download, WriteProfileValueToFileStorage walks each
 * data dictionary and WriteDictionaryToStorage and WriteProfileValue compare cloud and local
 * timestamps, apply deletions and write winners. Profile metadata values are also reconciled
 * against the other local profiles so an app stays assigned to one profile. Most members are
 * virtual so tests can replace the repository, storage and profile access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using Ixvevo.Omen.SDKs;
using Newtonsoft.Json;
using System.Text;
using System.IO;
using Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructure;
using IXVEVO.Omen.Features.Services.Profiles.Common.CloudProfiles.ProfileDatabase;
using IProfile = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService.IProfile;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.CloudProfiles
{
    public class CloudProfileHelper
    {
        /// <summary>
        /// Key that holds the timestamp inside every value dictionary, next to the value names.
        /// </summary>
        public static readonly string CloudTimeLabel = "cloudTimeUpdated";
        /// <summary>
        /// Value name of a profile's metadata JSON; compared case-insensitively on import.
        /// </summary>
        public static readonly string ProfileMetadataLabel = "Profile";
        /// <summary>
        /// Prefix of storage paths for user profiles; it separates profile paths from macro paths
        /// and roots the repository path that DeleteProfile removes.
        /// </summary>
        public static readonly string StartOfOmenProfileKey = "OmenProfile";
        protected readonly IProfileDataRepository _profileDataRepository;
        public static readonly string MacroTitle = "Macros";
        /// <summary>
        /// A macro key whose last path segment starts with this prefix is not exported.
        /// </summary>
        private const string START_OF_PREDEFINED_MACRO_GUID = "00000000-0000-0000-0000-";
        /// <summary>
        /// Separates the registry kind name from the data, as in "DWord+5"; only the first
        /// occurrence is used when splitting.
        /// </summary>
        private const string TYPE_DELIMITER = "+";
        /// <summary>
        /// Sentinel data value that marks a value as deleted in both directions of the sync.
        /// </summary>
        public static readonly string DeletedValue = "DeletedValue";

        /// <summary>
        /// The default constructor uses the shared repository instance.
        /// </summary>
        public CloudProfileHelper() : this(ProfileDataRepository.Instance) { }

        /// <summary>
        /// Values with these names are never exported and never written on import.
        /// </summary>
        readonly IReadOnlyList<string> KEYS_TO_IGNORE = new List<string> { "ProfileModeManual", "PersistentProfile" };

        // DI constructor
        internal CloudProfileHelper(IProfileDataRepository dataRepository)
        {
            _profileDataRepository = dataRepository;
        }

        public virtual ProfileSingleModule CreateProfileSingleModule(string moduleName, ProfileStorage storage)
        {
            return new ProfileSingleModule(moduleName, storage, this);
        }

        public virtual ProfileSingleModule CreateProfileSingleModule(ProfileStorage storage, IProfileSingleModule sourceModule)
        {
            return new ProfileSingleModule(sourceModule, storage, this);
        }

        /// <summary>
        /// A deleted feature drops its repository timestamps and its whole subkey and ignores its
        /// data.
        /// </summary>
        public virtual void WriteProfileValueToFileStorage(CloudProfileValue singleFeatureWithAllItsDataValues, ProfileStorage storage)
        {
            string feature = singleFeatureWithAllItsDataValues.Feature;
            this.LogInfo("Writing imported feature " + feature);
            List<Dictionary<string, object>> profileDataValues = singleFeatureWithAllItsDataValues.Data;

            if (singleFeatureWithAllItsDataValues.Deleted)
            {
                DeleteFeatureTimestampFromDb(feature);
                storage.DeleteSubKey(feature);
                return;
            }

            foreach (Dictionary<string, object> dictionary in profileDataValues)
            {
                // Only dictionaries whose timestamp is a long are written; Newtonsoft reads JSON
                // integers into object as long, so a dictionary with no timestamp, or one of
                // another type, is skipped whole.
                bool timeFound = dictionary.TryGetValue(CloudTimeLabel, out var timeObj);
                List<string> dataElements = new List<string>(dictionary.Keys);

                if (timeFound && timeObj is long cloudTimestamp)
                {
                    foreach (string valueName in dataElements)
                    {
                        // The key list still holds the timestamp label itself;
                        // ShouldSkipWritingValue filters it out.
                        WriteDictionaryToStorage(valueName, feature, dictionary, cloudTimestamp, storage);
                    }
                }
            }
        }

        // Again, needs to be virtual for testing
        internal virtual void WriteDictionaryToStorage(string valueName, string feature, Dictionary<string, object> dictionary, long cloudTimestamp, ProfileStorage storage)
        {
            // Ignored keys and the timestamp entry are dropped before any repository lookup.
            if (ShouldSkipWritingValue(valueName))
            {
                return;
            }

            string path = Path.Combine(feature, valueName);
            // The local timestamp is kept per value, keyed by the feature path joined with the
            // value name.
            long localTimestamp = GetTimestampFromDb(path);

            if (dictionary.TryGetValue(valueName, out object dataValue))
            {
                // Non-string data becomes null through the as cast.
                WriteProfileValue(dataValue as string, cloudTimestamp, localTimestamp, storage, path, valueName, feature);
            }
        }

        internal bool ShouldSkipWritingValue(string valueName)
        {
            return KEYS_TO_IGNORE.Contains(valueName) || valueName.Equals(CloudTimeLabel);
        }

        // Default is write to storage, which will be 'before the decision that might be made later to not write the updated profile'
        internal void WriteProfileValue(string dataValue, long cloudTimestamp, long localTimestamp, 
            ProfileStorage storage, string valuePath, string valueName, string feature)
        {
            try
            {
                // The cloud wins only when it is strictly newer, or when both sides are -1.
                // Example: cloud 5 and local 3 write the value and record 5; cloud 3 and local 5
                // keep the local value; equal positive timestamps write nothing.
                bool didDimestampOrDoNotMatch = cloudTimestamp > localTimestamp || (cloudTimestamp == -1 && localTimestamp == -1); // if both -1 either never sync'ed b/f or server needs to check agsint db to update timestamps
                
                if (didDimestampOrDoNotMatch)
                {
                    // A winning deletion removes both the timestamp entry and the stored value and
                    // skips the metadata step.
                    if (dataValue.Equals(DeletedValue))
                    {
                        _profileDataRepository.DeleteValue(valuePath);
                        storage.DeleteValue(valuePath);
                        return;
                    }
                    SetFeatureTimestampInDb(valuePath, cloudTimestamp);
                }

                IProfile theProfile = null;

                // Metadata is parsed and its app list reconciled even when the cloud copy does not
                // win, so other local profiles can still be changed and saved; the storage write
                // below is still gated by the timestamp check.
                if (valueName.ToLower().Equals(ProfileMetadataLabel.ToLower()))
                {
                    // The "Kind+" prefix is stripped before the JSON is parsed.
                    string jsonData = TryGetStringWithoutRegistryKindFromString(dataValue);
                    theProfile = InitProfileFromDownload(jsonData);
                    this.LogInfo("Received profile metadata for profile id " + theProfile.Id);
                    UpdateProfileAppList(ref theProfile);

                    // Local-only fields are restored before the profile is turned back into JSON
                    // for storage.
                    ResetIgnoredProfileValues(ref theProfile);
                    dataValue = theProfile.ToJson();
                }

                if (didDimestampOrDoNotMatch)
                {
                    storage.SetValue(feature, valueName, dataValue);
                }
            } 
            catch (Exception e)
            {
                // Any failure is logged and only this value is skipped; the caller goes on with
                // the next value.
                this.LogInfo("Something went horribly awry getting the imported value from the ProfileValue object " + e.Message);
            }
        }

        internal virtual string GetStringFromDataObj(ImportedDataObject importedDataObj)
        {
            // Byte arrays are decoded as UTF-8; any other data is cast straight to string.
            byte[] isBinary = importedDataObj.TheData as byte[];

            return isBinary == null ? (string)importedDataObj.TheData : Encoding.UTF8.GetString(isBinary);
        }

        public virtual bool DeleteProfile(string userId, string profileId, IProfileProvider profileProvider)
        {
            this.LogInfo("CloudProfileHelper: DeleteProfile");
            try
            {
                _profileDataRepository.DeleteProfile(Path.Combine(StartOfOmenProfileKey, userId, profileId));
                profileProvider.DeleteProfile(userId, profileId);
                return true;
            } 
            catch (Exception e)
            {
                this.LogInfo("Failed to delete profile, " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Turns each deleted entry in the repository into a value whose data is DeletedValue;
        /// entries that resolve to an empty feature are left out.
        /// </summary>
        public virtual List<CloudProfileValue> GetLocalDeletedValuesForUser(string userId)
        {
            List<CloudProfileValue> cloudValues = new List<CloudProfileValue>();

            foreach (var currDeletedData in _profileDataRepository.GetDeletedValues())
            {
                CloudProfileValue currSingleValue = CreateSingleCloudValueForUserFromPath(currDeletedData, DeletedValue, userId);

                if (!string.IsNullOrEmpty(currSingleValue.Feature))
                {
                    cloudValues.Add(currSingleValue);
                }
            }

            return cloudValues;
        }

        /// <summary>
        /// Item1 is the storage path and Item2 its timestamp. Only a profile path of this user with
        /// a data name yields a feature and a dictionary of {dataName: newValue, cloudTimeUpdated:
        /// Item2}; any other path gives an empty feature and an empty dictionary.
        /// </summary>
        internal virtual CloudProfileValue CreateSingleCloudValueForUserFromPath(Tuple<string, long> storagePath, object newValue, string userId)
        {
            Dictionary<string, object> dataLabelValue = new Dictionary<string, object>();
            string featureName = string.Empty;

            if (storagePath.Item1.StartsWith(StartOfOmenProfileKey))
            {
                ProfilePathElements pathComponents = ProfileStorageUtility.BreakProfilePathIntoComponents(storagePath.Item1);

                if (pathComponents != null && userId.Equals(pathComponents.userId) && !string.IsNullOrEmpty(pathComponents.dataName))
                {
                    featureName = pathComponents.featureId;
                    string valueName = pathComponents.dataName;
                    dataLabelValue.Add(valueName, newValue);
                    dataLabelValue.Add(CloudTimeLabel, storagePath.Item2);
                }
            }

            return new CloudProfileValue(featureName, new List<Dictionary<string, object>> { dataLabelValue });
        }

        /// <summary>
        /// Reverses GetProfileDataWithType: "Binary+AQI=" gives kind Binary and the bytes {1, 2},
        /// and "DWord+5" gives kind DWord with the string "5".
        /// </summary>
        internal virtual ImportedDataObject GetProfileDataObject(object theData)
        {
            ImportedDataObject importedDataObj = new ImportedDataObject();
            List<string> profileStringElements = ParseProfileDataFromString(theData as string);
            RegistryValueKind theRegistryValueKind = GetProfileDataKind(profileStringElements[0]);
            string profileString = profileStringElements[1];
            object profileData = ConvertProfileDataFromStringByType(profileString, theRegistryValueKind);

            importedDataObj.ValueKind = theRegistryValueKind;
            importedDataObj.TheData = profileData;
            return importedDataObj;
        }

        /// <summary>
        /// Prefixes the data with its kind name: a DWord of 5 becomes "DWord+5", and a byte array
        /// is written as Base64 after "Binary+".
        /// </summary>
        internal virtual string GetProfileDataWithType(RegistryValueKind profileKind, object profileData)
        {
            string typeString = Enum.GetName(typeof(RegistryValueKind), profileKind);

            if (profileData.GetType() == typeof(byte[]))
            {
                return typeString + TYPE_DELIMITER + Convert.ToBase64String(profileData as byte[]);
            }
            return typeString + TYPE_DELIMITER + profileData;
        }

        internal virtual string TryGetStringWithoutRegistryKindFromString(string profileString)
        {
            // With no delimiter, IndexOf gives -1 and the start index becomes 0, so the whole
            // string is returned; with "String+{...}" the result is "{...}".
            int indexWithoutType = profileString.IndexOf(TYPE_DELIMITER) + TYPE_DELIMITER.Length;

            try
            {
                return profileString.Substring(indexWithoutType);
            } catch (Exception e)
            {
                this.LogError("No profile type indicator; " + e.Message);
                return string.Empty;
            }
        }

        internal virtual List<string> ParseProfileDataFromString(string profileString)
        {
            // Splits at the first delimiter: "DWord+5" gives ["DWord", "5"]. Without a delimiter
            // the first Substring gets length -1, throws, and an empty list is returned.
            int indexWithoutType = profileString.IndexOf(TYPE_DELIMITER) + TYPE_DELIMITER.Length;

            try
            {
                return new List<string>
                {
                    profileString.Substring(0, indexWithoutType - TYPE_DELIMITER.Length),
                    profileString.Substring(indexWithoutType)
                };
            }
            catch (Exception e)
            {
                this.LogError("No profile type indicator; " + e.Message);
                return new List<string>();
            }
        }

        internal virtual RegistryValueKind GetProfileDataKind(string objectKind)
        {
            try
            {
                // Enum.Parse here is case-sensitive, so only exact kind names match; anything else
                // becomes RegistryValueKind.Unknown.
                return (RegistryValueKind)Enum.Parse(typeof(RegistryValueKind), objectKind);
            }
            catch
            {
                return RegistryValueKind.Unknown;
            }
        }

        internal virtual object ConvertProfileDataFromStringByType(string profileData, RegistryValueKind valueKind)
        {
            // Only Binary data is decoded; every other kind, DWord included, is returned as the
            // original string.
            switch (valueKind)
            {
                case RegistryValueKind.Binary:
                    return Convert.FromBase64String(profileData);
                case RegistryValueKind.None:
                case RegistryValueKind.String:
                case RegistryValueKind.ExpandString:
                case RegistryValueKind.DWord:
                default:
                    return profileData;
            }
        }

        internal virtual IProfile InitProfileFromDownload(string json)
        {
            return ProfileFactory.CreateProfileFromJson(json);
        }

        internal virtual void ResetIgnoredProfileValues(ref IProfile theRemoteProfile)
        {
            // The local profile is created with the same id as the imported one; its local-only
            // fields are copied only when the created profile really carries that id.
            string localProfileId = theRemoteProfile.Id;
            IProfile localProfile = ProfileFactory.CreateProfile(localProfileId);
            this.LogInfo("Cloning local profile info to imported profile; local id is " + localProfileId + "; imported id is " + theRemoteProfile.Id);

            if (localProfileId.Equals(localProfile.Id))
            {
                // Keep the local icon path; it is machine-dependent data
                theRemoteProfile.IconPath = localProfile.IconPath;
                theRemoteProfile.IsManualSelected = localProfile.IsManualSelected;
                theRemoteProfile.LegacyIsPersistent = localProfile.LegacyIsPersistent;
            }
        }

        /// <summary>
        /// Keeps each app in only one profile: for every other local profile that shares an app,
        /// the app is removed from one side and that profile is saved. The side whose greatest
        /// repository timestamp is lower loses the app; for example this profile at 10 and the
        /// other at 7 removes the app from the other one.
        /// </summary>
        internal virtual void UpdateProfileAppList(ref IProfile thisProfile)
        {
            string thisProfileId = thisProfile.Id;
            List<IProfile> allProfiles = GetAllProfilesFromStorage();
            HashSet<string> appsHashSet = new HashSet<string>(thisProfile.AppList);
            long thisProfileTimestamp = GetProfileGreatestTimestampFromDb(thisProfileId);

            foreach (IProfile remoteProfile in allProfiles)
            {
                if (!thisProfileId.Equals(remoteProfile.Id))
                {
                    HashSet<string> remoteHashSet = new HashSet<string>(remoteProfile.AppList);
                    IEnumerable<string> remoteDupeApps = appsHashSet.Intersect(remoteHashSet);

                    foreach (string currApp in remoteDupeApps) {
                        long remoteProfileTimestamp = GetProfileGreatestTimestampFromDb(remoteProfile.Id);

                        if (thisProfileTimestamp > remoteProfileTimestamp)
                        {
                            remoteProfile.AppList.Remove(currApp);
                            SaveProfileMetadata(remoteProfile, false);
                        }
                        else if (remoteProfileTimestamp > thisProfileTimestamp)
                        {
                            thisProfile.AppList.Remove(currApp);
                            // This profile's local-only fields are restored before it is saved.
                            ResetIgnoredProfileValues(ref thisProfile);
                            SaveProfileMetadata(thisProfile, false);
                        }
                        else
                        {
                            // On equal timestamps the app is removed from the profile with the
                            // earlier CreatedTime, or, when both were created at the same time,
                            // from the one whose id sorts later by string.Compare.
                            IProfile winningProfile = (thisProfile.CreatedTime == remoteProfile.CreatedTime) ?
                            ((string.Compare(thisProfileId, remoteProfile.Id) > 0) ? thisProfile : remoteProfile) :
                            ((thisProfile.CreatedTime < remoteProfile.CreatedTime) ? thisProfile : remoteProfile);

                            winningProfile.AppList.Remove(currApp);
                            SaveProfileMetadata(winningProfile, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns at most one value, holding one dictionary per stored value under parentName, and
        /// an empty list when nothing is collected.
        /// </summary>
        public virtual List<CloudProfileValue> GetProfileValues(ProfileStorage storage, string parentName, bool isMacros = false)
        {
            this.LogInfo("GetProfileValues for one profile module");
            List<CloudProfileValue> returnValueList = new List<CloudProfileValue>();
            // Value naames are keys in the profile module folder, aka at one level beneath the profile module folder name
            string[] valueNames = storage.GetValueNames(parentName);
            List<Dictionary<string, object>> collectedValues = new List<Dictionary<string, object>>();
            // A key outside the user profile paths whose last segment starts with the predefined
            // macro prefix, such as "AccMacros\00000000-0000-0000-0000-000000000001", contributes
            // no values at all.
            bool isPredefinedMacro = !parentName.StartsWith(StartOfOmenProfileKey) // AccMacros
                && (parentName.Substring(parentName.LastIndexOf("\\") + 1).StartsWith(START_OF_PREDEFINED_MACRO_GUID));

            foreach (var valueName in valueNames)
            {
                if (!KEYS_TO_IGNORE.Contains(valueName) && !isPredefinedMacro)
                {
                    collectedValues.Add(GetProfileValue(storage, parentName, valueName, isMacros));
                }
            }

            if (collectedValues.Count > 0)
            {
                this.LogInfo("The profile had " + collectedValues.Count + " values");
                returnValueList.Add(new CloudProfileValue(parentName, collectedValues));
            }
            return returnValueList;
        }

        internal virtual Dictionary<string, object> GetProfileValue(ProfileStorage profileStorage, string pathToProfileParent, string key, bool isMacros = false)
        {
            if (KEYS_TO_IGNORE.Contains(key))
            {
                return null;
            }

            string fullKeyPath = Path.Combine(pathToProfileParent, key);

            object dataValue = profileStorage.GetValue(pathToProfileParent, key);
            RegistryValueKind kind = profileStorage.GetValueKind(pathToProfileParent, key);
            // Macro data is sent as the raw string, and non-string macro data becomes null; other
            // values get the "Kind+data" encoding.
            string possiblyEncodedValue = isMacros ? dataValue as string : GetProfileDataWithType(kind, dataValue);
            Dictionary<string, object> labelValue = new Dictionary<string, object> { { key, possiblyEncodedValue } };
            long dateTime = GetTimestampFromDb(fullKeyPath);
            this.LogInfo("Timestamp on current profile module " + dateTime);

            // A negative timestamp is sent as 0 and also stored as 0 in the repository, so later
            // imports compare against 0.
            if (dateTime < 0)
            {
                dateTime = 0;
                SetFeatureTimestampInDb(fullKeyPath, dateTime);
            }

            labelValue.Add(CloudTimeLabel, dateTime);
            return labelValue;
        }

        public virtual long GetFeatureTimestampFromStorage(string featureName, Dictionary<string, object> featureValue)
        {
            // Reads the timestamp from the given dictionary rather than from storage, and returns
            // -1 when it is missing or not a long.
            if (featureValue.TryGetValue(CloudTimeLabel, out object dateTimeObj) && dateTimeObj is long dateTime)
            {
                return dateTime;
            }
            return -1;
        }

        // Default is from storage
        public virtual long GetTimestampFromDb(string entry)
        {
            return _profileDataRepository.GetTimestamp(entry);
        }

        internal virtual void SetFeatureTimestampInDb(string id, long timestamp)
        {
            _profileDataRepository.AddProfileEntry(id, timestamp);
        }

        internal virtual void DeleteFeatureTimestampFromDb(string id)
        {
            _profileDataRepository.DeleteProfile(id);
        }

        /// <summary>
        /// Used by UpdateProfileAppList to rank two profiles that claim the same app.
        /// </summary>
        internal virtual long GetProfileGreatestTimestampFromDb(string profileId)
        {
            return _profileDataRepository.GetGreatestTimestampForProfile(profileId);
        }

        internal virtual List<IProfile> GetAllProfilesFromStorage()
        {
            // Lists every local profile, including the one being imported, which the caller skips
            // by id.
            return ProfileManager.Instance.GetAllProfiles();
        }

        // Needs to be virtual for testing
        internal virtual void SaveProfileMetadata(IProfile profile, bool updateTimestamp)
        {
            profile.Serialize(updateTimestamp);
        }
    }
}
