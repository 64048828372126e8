/*
 * Reads and writes an encrypted JSON document whose ALLPROFILES array holds users, each with a
 * userId, a userProperties object and a profiles array. Writes go through WriteProfilesFileHelper,
 * which takes a named machine-wide mutex, decrypts and parses the file, edits the first matching
 * user's properties or profiles, and has SaveToFile re-encrypt and overwrite the same open stream.
 * Reads go through ReadAndDecryptProfilesJSON, which returns the cached parse while the file's
 * LastWriteTime is not later than the stamp recorded at the last save or load. Outcomes are
 * reported as status strings such as "passed", "failed", "not-exist" and "bad-request". The import
 * methods either replace the whole document or merge one user's profiles through repeated UPDATE
 * writes.
 */
using Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructure;
using Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructures;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Threading;

namespace Ixvevo.Omen.SDKs.OmenProfilesBackend.Utilities
{
    internal class FileHandler : IFileHandler
    {
        /// <summary>
        /// Shared encryptor from CryptUtility.Instance; file content is written through
        /// EncryptString and read back through DecryptString.
        /// </summary>
        private readonly CryptUtility crypter;
        /// <summary>
        /// SID string of the account running the process, read once per process and used to scope
        /// the mutex name.
        /// </summary>
        private static string systemUser = WindowsIdentity.GetCurrent().User.ToString();

        /// <summary>
        /// Used when the file is missing, empty on an UPDATE, or not valid JSON; ACTIVEPROFILE and
        /// ACTIVEUSER hold the text "null", not JSON null.
        /// </summary>
        private readonly string skeletonProfile = "{\"ACTIVEPROFILE\":\"null\",\"ACTIVEUSER\":\"null\",\"ALLPROFILES\":[]}";
        /// <summary>
        /// Named mutex in the Global namespace, created without ownership, so handlers in any
        /// process or session running under the same SID serialize file access on it.
        /// </summary>
        private readonly Mutex _mutex = new Mutex(false, @"Global\ProfilesMutex_" + systemUser);
        private readonly string _filePath;
        private readonly string _folderPath;
        /// <summary>
        /// Last parsed document, either the one just saved or the one just read; accessed through
        /// CachedJson under _cacheJsonLock.
        /// </summary>
        private object _cachedJson = null;
        private object CachedJson
        {
            get
            {
                lock (_cacheJsonLock)
                {
                    return _cachedJson;
                }

            }

            set
            {
                lock (_cacheJsonLock)
                {
                    _cachedJson = value;
                }
            }
        }
        /// <summary>
        /// Time of the last save or load, compared with the file's LastWriteTime to decide whether
        /// CachedJson is still current.
        /// </summary>
        private DateTime lastModifiedTimeStamp;
        private object _cacheJsonLock = new object();

        /// <summary>
        /// Handles reading/writing the profiles json file
        /// </summary>
        internal FileHandler() : this(Constants.PROFILE_FILE_PATH, Constants.SHARED_PROFILES_FOLDER)
        {
        }
        /// <summary>
        /// Handles reading/writing the profiles json file at the given location
        /// </summary>
        /// <param name="fileName">name of the profiles file</param>
        /// <param name="folderPath">folder holding the profiles file</param>
        internal FileHandler(string fileName, string folderPath)
        {
            crypter = CryptUtility.Instance;
            // The folder is also kept separately in _folderPath; e.g. folder D:\Data and name
            // p.json give D:\Data\p.json.
            _filePath = Path.Combine(folderPath, fileName);
            _folderPath = folderPath;
        }

        /// <summary>
        /// Safely file access based on the type of the profile action
        /// </summary>
        /// <param name="profileActType">type operation to be perform</param>
        /// <param name="userID">userid</param>
        /// <param name="userProperties">user properties</param>
        public virtual string WriteProfilesFile(string profileActType, string userID, System.Collections.Generic.IDictionary<string, object> userProperties)
        {

            // A null dictionary is refused here, before any locking, because the helper treats a
            // null userProperties as a request to change profiles rather than properties.
            if (userProperties == null)
            {
                return "bad-request";
            }

            return WriteProfilesFileHelper(profileActType, userID, string.Empty, userProperties);
        }

        /// <summary>
        /// Profile-by-ID form; the helper gets no Profile object, so it suits DELETE, and an UPDATE
        /// for an unknown user stores an empty profile with this ID.
        /// </summary>
        public virtual string WriteProfilesFile(string profileActType, string userID, string profileID)
        {
            return WriteProfilesFileHelper(profileActType, userID, profileID);
        }

        /// <summary>
        /// Whole-profile form; profileID is passed empty so the helper takes the ID from
        /// profile.ProfileID.
        /// </summary>
        public virtual string WriteProfilesFile(string profileActType, string userID, Profile profile)
        {
            return WriteProfilesFileHelper(profileActType, userID, string.Empty, null, profile);
        }

        /// <summary>
        /// Non-null userProperties edits the user's properties; otherwise the profile list is
        /// edited by profileID or profile. Only the first entry whose userId matches is touched.
        /// Returns "passed", "not-exist", "failed", or an empty string when opening, decrypting or
        /// parsing the file throws.
        /// </summary>
        private string WriteProfilesFileHelper(string profileActType, string userID, string profileID, System.Collections.Generic.IDictionary<string, object> userProperties = null, Profile profile = null)
        {
            bool lockTaken = false;
            try
            {
                try
                {
                    // When a previous holder exited without releasing, WaitOne throws
                    // AbandonedMutexException yet the mutex is still granted to this thread, so
                    // the exception is ignored and lockTaken is set so that the finally block
                    // releases it.
                    _mutex.WaitOne();
                }
                catch (AbandonedMutexException)
                {
                }
                lockTaken = true;
                JObject jsonFile;
                // OpenOrCreate makes a zero-length file on first use; FileShare.Read lets other
                // handles read but blocks other writers while this stream is open.
                using (FileStream fs = new FileStream(_filePath, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read))
                {
                    string profilesJSONstr = null;

                    // The StreamReader is not disposed, since disposing it would close fs, which
                    // SaveToFile still needs for writing back.
                    profilesJSONstr = new StreamReader(fs).ReadToEnd();

                    // Only an UPDATE can start from an empty file, working on the skeleton; DELETE
                    // and other actions on an empty file return "failed" without writing.
                    if (string.IsNullOrEmpty(profilesJSONstr))
                    {
                        if (profileActType == "UPDATE")
                        {
                            profilesJSONstr = skeletonProfile;
                        }
                        else
                        {
                            return "failed";
                        }
                    }
                    else
                    {
                        // Decryption and parsing sit outside the inner try, so their exceptions
                        // reach the outer catch and yield an empty string rather than "failed".
                        profilesJSONstr = crypter.DecryptString(profilesJSONstr);
                    }
                    jsonFile = JObject.Parse(profilesJSONstr);
                    try
                    {
                        // A missing or non-array ALLPROFILES makes this cast or the loop throw,
                        // giving "failed".
                        JArray arrayProfiles = (JArray)jsonFile["ALLPROFILES"];
                        JValue valueUserID = new JValue(userID);
                        bool userFoundInJSONfile = false;

                        foreach (var user in arrayProfiles)
                        {
                            // Ids are compared as strings, so a stored numeric id 42 matches a
                            // requested "42"; an entry without userId throws and gives "failed".
                            var userIdFile = new JValue(user["userId"].ToString());

                            if (JToken.DeepEquals(userIdFile, valueUserID))
                            {
                                userFoundInJSONfile = true;
                                if (userProperties != null)
                                {
                                    //userProfile block
                                    var properties = user["userProperties"];
                                    System.Collections.Generic.Dictionary<string, object> userPropertiesDictionary;
                                    // A JSON null or empty object has no values, so the user
                                    // starts from an empty dictionary.
                                    if (properties.HasValues)
                                    {
                                        var propertiesJObj = JObject.Parse(properties.ToString());
                                        // Case Insensative key lookup
                                        userPropertiesDictionary = new System.Collections.Generic.Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

                                        foreach (System.Collections.Generic.KeyValuePair<string, JToken> propertyPair in propertiesJObj)
                                        {
                                            // Stored keys differing only in case collide under the
                                            // ignore-case comparer, so Add throws and the call
                                            // ends as "failed".
                                            userPropertiesDictionary.Add(propertyPair.Key, propertyPair.Value);
                                        }
                                    }
                                    else
                                    {
                                        userPropertiesDictionary = new System.Collections.Generic.Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                                    }


                                    // Removes each requested key whatever its value; e.g. stored
                                    // {a, b} with request {A, c} removes a, keeps b and passes,
                                    // while request {c} alone returns "not-exist" without saving.
                                    if (profileActType == "DELETE")
                                    {
                                        bool isPropertyDeleted = false;

                                        foreach (System.Collections.Generic.KeyValuePair<string, object> prop in userProperties)
                                        {
                                            if (userPropertiesDictionary.ContainsKey(prop.Key))
                                            {
                                                isPropertyDeleted = userPropertiesDictionary.Remove(prop.Key) || isPropertyDeleted;
                                            }
                                        }

                                        if (!isPropertyDeleted)
                                        {
                                            return "not-exist";
                                        }

                                        // Writes the edited dictionary under the
                                        // Constants.PROFILES_ACT_USER_PROPERTIES key of this
                                        // user's entry, found by its index in ALLPROFILES.
                                        jsonFile["ALLPROFILES"][arrayProfiles.IndexOf(user)][Constants.PROFILES_ACT_USER_PROPERTIES] = JObject.Parse(JsonConvert.SerializeObject(userPropertiesDictionary));
                                    }
                                    else if (profileActType == "UPDATE" || profileActType.Equals(Constants.PROFILES_ACT_USER_PROPERTIES))
                                    {
                                        foreach (System.Collections.Generic.KeyValuePair<string, object> prop in userProperties)
                                        {
                                            // Values are stored as their ToString text, so 5
                                            // becomes "5"; a null value throws and the result is
                                            // "failed".
                                            userPropertiesDictionary[prop.Key] = prop.Value.ToString();
                                        }

                                        jsonFile["ALLPROFILES"][arrayProfiles.IndexOf(user)][Constants.PROFILES_ACT_USER_PROPERTIES] = JObject.Parse(JsonConvert.SerializeObject(userPropertiesDictionary));
                                    }

                                    // Any other action type reaches here with the properties
                                    // unchanged and still rewrites the file and returns "passed".
                                    SaveToFile(fs, jsonFile);
                                    return "passed";
                                }

                                //profile block
                                JArray profilesArray = (JArray)user["profiles"];
                                // An empty profileID means the Profile overload was used, so the
                                // ID comes from the profile itself.
                                if (string.IsNullOrEmpty(profileID))
                                {
                                    profileID = profile.ProfileID;
                                }
                                JValue valueProfileeID = new JValue(profileID);
                                bool profileExistInFile = false;

                                foreach (var existingProfile in profilesArray)
                                {
                                    var existingProfileID = new JValue(existingProfile["profileId"].ToString());
                                    if (JToken.DeepEquals(valueProfileeID, existingProfileID))
                                    {
                                        profileExistInFile = true;
                                        //delete profile
                                        if (profileActType == "DELETE")
                                        {
                                            // Breaking right after Remove matters, since
                                            // continuing to enumerate a changed JArray throws.
                                            profilesArray.Remove(existingProfile);
                                            jsonFile["ALLPROFILES"][(int)arrayProfiles.IndexOf(user)]["profiles"] = profilesArray;
                                            break;
                                        }

                                        //update profile data
                                        if (profileActType == "UPDATE")
                                        {
                                            //replace profile with existing ID in the user profiles array. Deciiled to use delete and add as null values will be fields from old profile to new profile
                                            profilesArray.Remove(existingProfile);
                                            // Remove then Add moves the updated profile to the end
                                            // of the user's profiles array.
                                            profilesArray.Add(JObject.FromObject(profile));

                                            LoggingUtility.LogInfo("WriteProfilesFileHelper, After Add Profile " + profileID);

                                            jsonFile["ALLPROFILES"][(int)arrayProfiles.IndexOf(user)]["profiles"] = profilesArray;
                                            break;
                                        }

                                    }
                                }
                                //append new profile to existing user's profile list
                                if (!profileExistInFile)
                                {
                                    // Deleting a profile the user does not have counts as success
                                    // and leaves the file untouched.
                                    if (profileActType == "DELETE")
                                    {
                                        return "passed";
                                    }
                                    // Any action other than DELETE appends an unmatched profile,
                                    // so UPDATE acts as insert-or-replace.
                                    profilesArray.Add(JObject.FromObject(profile));
                                }
                            }
                            // Reached for the first matching user, so later entries with the same
                            // userId are never edited.
                            if (userFoundInJSONfile)
                            {
                                LoggingUtility.LogInfo("WriteProfilesFileHelper Saving profile to Database for user " + userID + " profile " + profileID);

                                //write to file
                                SaveToFile(fs, jsonFile);
                                return "passed";
                            }
                        }//end foreach user

                        if (!userFoundInJSONfile)
                        {
                            // An unknown user has nothing to delete.
                            if (profileActType == "DELETE")
                            {
                                return "not-exist";
                            }
                            // With no Profile supplied, a placeholder with the requested ID and no
                            // modules is stored; through the properties overload that ID is the
                            // empty string.
                            if (profile == null)
                            {
                                profile = new Profile(profileID, new System.Collections.Generic.List<IProfileSingleModule>());
                            }
                            //create a new JSON object array for [userID]:[{profileID}]
                            JObject profileJSON = JObject.FromObject(profile);
                            JArray profilesArrayJSON = new JArray();
                            // The new entry holds userId, userProperties (JSON null when none was
                            // given) and this one-element profiles array, and is appended after
                            // the loop ends.
                            profilesArrayJSON.Add(profileJSON);
                            //create a new JSON object
                            JObject profileNewJSON = new JObject
                            {
                                new JProperty("userId", userID),
                                new JProperty("userProperties", userProperties == null ? null : JObject.FromObject(userProperties)),
                                new JProperty("profiles", profilesArrayJSON),
                            };
                            //append the new JSON object to the JSON file
                            arrayProfiles.Add(profileNewJSON);

                            //write to file
                            SaveToFile(fs, jsonFile);
                            return "passed";
                        }
                        return "bad-request";
                    }
                    catch (Exception)
                    {
                        // Failures while reading or changing the parsed document end here as
                        // "failed", and nothing is written.
                        return "failed";
                    }
                }
            }
            catch (Exception)
            {
                // Earlier failures, such as opening the file or decrypting and parsing it, return
                // an empty string.
                return string.Empty;
            }
            finally
            {
                // Released only once acquired, including the abandoned case.
                if (lockTaken) _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Serializes without indentation, encrypts, and overwrites the open stream in place,
        /// updating the cache and stamp so later reads can skip the file.
        /// </summary>
        private void SaveToFile(FileStream fs, JObject jsonFile)
        {
            CachedJson = jsonFile;
            string encryptedText = crypter.EncryptString(JsonConvert.SerializeObject(jsonFile, Formatting.None));
            byte[] outStr = UTF8Encoding.UTF8.GetBytes(encryptedText);
            // Truncating to zero also moves the position, left at the end by the earlier read,
            // back to the start, so the write begins at offset 0 and no old bytes remain.
            fs.SetLength(0);
            fs.Write(outStr, 0, outStr.Length);
            // Records the local time after the write; ReadAndDecryptProfilesJSON reuses the cache
            // while this is not earlier than the file's LastWriteTime.
            lastModifiedTimeStamp = DateTime.Now;
        }

        /// <summary>
        /// FileMode.Create creates or truncates the file before the encrypted skeleton is written;
        /// errors are logged and swallowed, so callers continue with their in-memory skeleton.
        /// </summary>
        private void SetSkeletonProfile()
        {
            try
            {
                using (FileStream fs = new FileStream(_filePath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read))
                {
                    string skeletonTable = crypter.EncryptString(skeletonProfile);
                    byte[] outStr = UTF8Encoding.UTF8.GetBytes(skeletonTable);
                    fs.Write(outStr, 0, outStr.Length);
                }
            }
            catch (Exception ex)
            {
                LoggingUtility.LogError("Failed to SetSkeletonProfile " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the parsed document from untyped deserialization, or null after an unexpected
        /// error. Missing, empty or malformed files are replaced on disk by the skeleton, and the
        /// skeleton is returned.
        /// </summary>
        private dynamic ReadAndDecryptProfilesJSON()
        {
            // A missing file is recreated with the skeleton, and that result is not cached.
            if (!File.Exists(_filePath))
            {
                SetSkeletonProfile();
                return JsonConvert.DeserializeObject(skeletonProfile);
            }
            bool lockTaken = false;
            try
            {
                FileInfo profileFileInfo = new FileInfo(_filePath);

                // E.g. a stamp one second after the file's write time returns the cache, while a
                // later write by another process moves LastWriteTime past the stamp and forces a
                // reread.
                if (CachedJson != null && lastModifiedTimeStamp >= profileFileInfo.LastWriteTime)
                {
                    LoggingUtility.LogInfo("Return cached json");
                    return CachedJson;
                }

                _mutex.WaitOne();
                LoggingUtility.LogInfo("reading json from file");
                lockTaken = true;

                dynamic data = null;
                using (FileStream fs = new FileStream(_filePath, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite))
                {
                    string profilesJSONstr = null;
                    using (StreamReader reader = new StreamReader(fs))
                    {
                        profilesJSONstr = reader.ReadToEnd();
                        // The whole file text is decrypted before any parsing.
                        profilesJSONstr = crypter.DecryptString(profilesJSONstr);
                    }
                    data = JsonConvert.DeserializeObject(profilesJSONstr);
                }

                // Untyped deserialization of an empty string gives null, so a file that decrypts
                // to nothing is reset to the skeleton.
                if (data == null)
                {
                    SetSkeletonProfile();
                    data = JsonConvert.DeserializeObject(skeletonProfile);
                }

                CachedJson = data;
                // The stamp comes from the file itself here, so it equals LastWriteTime and the
                // cache stays valid until the file is written again.
                lastModifiedTimeStamp = new FileInfo(_filePath).LastWriteTime;
                return data;
            }
            catch (JsonReaderException jsEx)
            {
                // Malformed JSON replaces the file with the skeleton, discarding its stored users,
                // and the skeleton is returned.
                LoggingUtility.LogError("JsonReaderException " + jsEx.Message);
                SetSkeletonProfile();
                return JsonConvert.DeserializeObject(skeletonProfile);
            }
            catch (Exception ex)
            {
                // Other failures are logged and fall through to return null.
                LoggingUtility.LogError("Failed to read profile File " + ex.Message);
            }
            finally
            {
                if (lockTaken) _mutex.ReleaseMutex();
            }

            return null;
        }

        /// <summary>
        /// Read required content from the profiles.json file
        /// </summary>
        /// <param name="profileActType">type of action to perform</param>
        /// <param name="userID">userid</param>
        /// <param name="profileID">profile id to read</param>
        /// <returns>profiles file content</returns>
        public virtual string ReadProfilesFile(string profileActType, string userID, string profileID = null)
        {
            // The dynamic result is converted to JObject here, so the file's top level is expected
            // to be a JSON object.
            JObject jsonFile = ReadAndDecryptProfilesJSON();

            try
            {
                // A null document means the file could not be read; callers get an empty string.
                if (jsonFile == null)
                {
                    return string.Empty;
                }

                string str = "null";

                JArray arrayProfiles = (JArray)jsonFile["ALLPROFILES"];
                JValue valueUserID = new JValue(userID);
                bool userFoundInJSONfile = false;

                foreach (var user in arrayProfiles)
                {
                    var userIdFile = new JValue(user["userId"].ToString());
                    //if userids are confirmed matched
                    if (JToken.DeepEquals(valueUserID, userIdFile))
                    {
                        userFoundInJSONfile = true;
                        // "ALL" returns the whole user entry, including userId and profiles.
                        if (profileActType == "ALL")
                        {
                            str = JsonConvert.SerializeObject(user, Formatting.None);
                            break;
                        }
                        else if (profileActType == Constants.PROFILES_ACT_USER_PROPERTIES)
                        {
                            // A JSON null turns into an empty string through ToString, so a user
                            // without properties yields "" rather than "null".
                            if (string.IsNullOrEmpty(user[Constants.PROFILES_ACT_USER_PROPERTIES].ToString()))
                            {
                                str = string.Empty;
                                break;
                            }
                            str = JsonConvert.SerializeObject(user[Constants.PROFILES_ACT_USER_PROPERTIES], Formatting.None);
                            break;
                        }
                        else
                        {
                            //read profiles associated with the user
                            JArray userProfiles = (JArray)user["profiles"];
                            // Any other action looks up profileID in this user's profiles; no
                            // match returns "bad-request" at once.
                            JValue valueProfileID = new JValue(profileID);
                            bool profileIDFoundForUserInJSONfile = false;

                            foreach (var profile in userProfiles)
                            {
                                var profileIdFile = new JValue(profile["profileId"].ToString());
                                //check profileID if userIDs are matched
                                if (JToken.DeepEquals(valueProfileID, profileIdFile))
                                {
                                    profileIDFoundForUserInJSONfile = true;
                                    str = JsonConvert.SerializeObject(profile, Formatting.None);
                                    break;
                                }
                            }
                            if (profileIDFoundForUserInJSONfile)
                            {
                                break;
                            }
                            else
                            {
                                return "bad-request";
                            }
                        }
                    }
                }//end foreach user
                // An unknown user gives "bad-request"; errors such as a missing profiles array
                // give "failed".
                if (!userFoundInJSONfile)
                {
                    return "bad-request";
                }
                return str;
            }
            catch (Exception)
            {
                return "failed";
            }
        }

        /// <summary>
        /// Replaces the whole document with the given users and sets ACTIVEPROFILE and ACTIVEUSER
        /// to JSON null. It writes through File.WriteAllText and leaves CachedJson as is, so reads
        /// can notice the change only through the LastWriteTime check. Returns false on any
        /// exception.
        /// </summary>
        public bool ImportUserProfileFiles(System.Collections.Generic.IList<UserProfiles> userProfiles)
        {

            try
            {
                dynamic jsonFile = new System.Dynamic.ExpandoObject();
                jsonFile.ACTIVEPROFILE = null;
                jsonFile.ACTIVEUSER = null;
                jsonFile.ALLPROFILES = userProfiles;
                File.WriteAllText(_filePath, crypter.EncryptString(JsonConvert.SerializeObject(jsonFile, Formatting.None)));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Merges module by module, matching names case-insensitively; registry modules absent from
        /// the file are not added, and the result is always true. Duplicate module names in the
        /// file make ToDictionary throw.
        /// </summary>
        private bool MergeProfiles(Profile profileInReg, Profile profileInFile)
        {
            var modulesInFile = profileInFile.ProfileModules.ToDictionary(x => x.Module, x => x, StringComparer.OrdinalIgnoreCase);

            foreach (IProfileSingleModule moduleInReg in profileInReg.ProfileModules)
            {
                if (modulesInFile.TryGetValue(moduleInReg.Module, out IProfileSingleModule moduleItemInFile))
                {
                    MergeProfileModules(moduleInReg.ModuleValues, moduleItemInFile.ModuleValues);
                }
            }

            return true;
        }

        /// <summary>
        /// Adds each registry feature whose name the file's list lacks, while features already in
        /// the file keep the file's data; e.g. file {Color} with registry {color, Speed} adds only
        /// Speed.
        /// </summary>
        private bool MergeProfileModules(System.Collections.Generic.IList<IModuleFeature> modulesInReg, System.Collections.Generic.IList<IModuleFeature> modulesInFile)
        {
            var fileFetures = modulesInFile.ToDictionary(x => x.Feature, x => x.Data, StringComparer.OrdinalIgnoreCase);

            foreach (IModuleFeature featureInReg in modulesInReg)
            {
                if (!fileFetures.ContainsKey(featureInReg.Feature))
                {
                    modulesInFile.Add(featureInReg);
                }
            }

            return true;
        }

        /// <summary>
        /// Merges one user's registry profiles into what the file holds, then writes the user-level
        /// properties. Each WriteProfilesFile call takes the mutex and rewrites the file
        /// separately, and its status string is not checked, so true means only that nothing threw.
        /// </summary>
        public bool ImortUserProfileForSingleUser(UserProfiles userProfiles)
        {
            try
            {
                string profileFileData = ReadProfilesFile("ALL", userProfiles.UserID);


                UserProfiles savedProfilesData = null;

                // An empty string from an unreadable file deserializes to null, leaving
                // savedProfilesData null.
                if (profileFileData != "bad-request" && profileFileData != "failed")
                {
                    // The converters map each interface type to its concrete class so the nested
                    // profile, module, feature and metadata objects can be built.
                    savedProfilesData = JsonConvert.DeserializeObject<UserProfiles>(profileFileData, new JsonSerializerSettings
                    {
                        Converters =
                            {
                                new AbstractConverter<Profile, IProfile>(),
                                new AbstractConverter<ProfileSingleModule, IProfileSingleModule>(),
                                new AbstractConverter<Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructure.ModuleFeature, IModuleFeature>(),
                                new AbstractConverter<ProfileMetadata, IProfileMetadata>(),
                                new AbstractConverter<System.Collections.Generic.Dictionary<string,object>,System.Collections.Generic.IDictionary<string,object>>()
                           },
                    });
                }

                System.Collections.Generic.Dictionary<string, Profile> profileInFileDictionary = new System.Collections.Generic.Dictionary<string, Profile>(StringComparer.OrdinalIgnoreCase);

                if (savedProfilesData != null)
                {
                    // Profile IDs differing only in case collide here, ToDictionary throws, and
                    // the method returns false.
                    profileInFileDictionary = savedProfilesData.Profiles.ToDictionary(x => x.ProfileID, x => x, StringComparer.OrdinalIgnoreCase);
                }


                foreach (Profile profileInReg in userProfiles.Profiles)
                {
                    // A profile present in both is merged into the file's copy, which is written
                    // back; otherwise the registry profile is written as is, appended by UPDATE.
                    if (profileInFileDictionary.TryGetValue(profileInReg.ProfileID, out Profile profileInFile))
                    {
                        MergeProfiles(profileInReg, profileInFile);
                        WriteProfilesFile("UPDATE", userProfiles.UserID, profileInFile);
                    }
                    else
                    {
                        WriteProfilesFile("UPDATE", userProfiles.UserID, profileInReg);
                    }
                }

                // The cast throws unless the properties are a concrete Dictionary, giving false; a
                // null value makes WriteProfilesFile return "bad-request", which is ignored.
                // Stored values become strings.
                WriteProfilesFile("UPDATE", userProfiles.UserID, (System.Collections.Generic.Dictionary<string, object>)userProfiles.UserLevelProfileProperties);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

}
