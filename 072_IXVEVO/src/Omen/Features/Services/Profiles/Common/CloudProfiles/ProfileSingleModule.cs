/*
 * Holds one named module of a cloud profile as a list of feature values, serialized to JSON as
 * "module" and "moduleValue", together with a storage and a helper used to read and write those
 * values. Values come either from copying an IProfileSingleModule source or, through
 * GetSubkeyValue, from walking storage subkeys recursively. Each profile dictionary in a feature's
 * Data gets a CloudTimeLabel timestamp that Init or the source-copy constructor reconciles against
 * the database, keeping the newer one. WriteModuleValuesToStorage then pushes each value through
 * the helper into the module's storage.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage;
using IXVEVO.Omen.Logger;
using Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructure;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.CloudProfiles
{
    public class ProfileSingleModule
    {
        /// <summary>
        /// Internal and not marked with JsonProperty, so Json.NET skips it by default.
        /// </summary>
        internal ProfileStorage _profileStorage;

        internal CloudProfileHelper _cloudProfileHelper;

        [JsonProperty("module")]
        public string Module { get; set; }

        [JsonProperty("moduleValue")]
        public List<CloudProfileValue> ModuleValues { get; set; }

        public ProfileSingleModule(string moduleName, ProfileStorage storage) : this(moduleName, storage, new CloudProfileHelper())
        {
        }

        /// <summary>
        /// Module and ModuleValues stay null here until they are set, for example by
        /// deserialization.
        /// </summary>
        public ProfileSingleModule()
        {
            _profileStorage = ProfileFactory.CreateCloudProfileStorage(string.Empty);
            _cloudProfileHelper = new CloudProfileHelper();
        }

        /// <summary>
        /// Copies the features and reconciles their timestamps through the utilities object.
        /// Storage and helper are then set to null, which also drops any helper that reconciliation
        /// created.
        /// </summary>
        public ProfileSingleModule(IProfileSingleModule sourceModule, CloudProfileUtilities cloudProfileUtilities)
        {
            Module = sourceModule.Module;
            ModuleValues = new List<CloudProfileValue>();
            foreach (IModuleFeature sourceFeature in sourceModule.ModuleValues)
            {
                ModuleValues.Add(new CloudProfileValue(sourceFeature));
            }

            SetModuleTimesStampsFromDb(cloudProfileUtilities);
            _profileStorage = null;
            _cloudProfileHelper = null;
        }

        /// <summary>
        /// ModuleValues is left null, and WriteModuleValuesToStorage tolerates that.
        /// </summary>
        internal ProfileSingleModule(string moduleName, ProfileStorage storage, CloudProfileHelper helper)
        {
            Module = moduleName;
            _profileStorage = storage;
            _cloudProfileHelper = helper;
        }

        /// <summary>
        /// Copies the features without reconciling any timestamps.
        /// </summary>
        internal ProfileSingleModule(IProfileSingleModule sourceModule, ProfileStorage storage, CloudProfileHelper helper)
        {
            Module = sourceModule.Module;
            _profileStorage = storage;
            ModuleValues = new List<CloudProfileValue>();
            _cloudProfileHelper = helper;
            foreach (IModuleFeature sourceFeature in sourceModule.ModuleValues)
            {
                ModuleValues.Add(new CloudProfileValue(sourceFeature));
            }
        }

        /// <summary>
        /// A profile without a stored time gets the database time, even if that is -1. Otherwise
        /// the database time wins only when it is newer: storage 100 with db 150 gives 150, while
        /// storage 200 with db 150 keeps 200.
        /// </summary>
        public virtual void Init(string thisModuleFullPath)
        {
            foreach (var moduleFeature in ModuleValues)
            {
                foreach (var profile in moduleFeature.Data)
                {
                    // Looked up by feature name alone, so every profile of a feature is compared
                    // with the same database time.
                    var dbTimeStamp = _cloudProfileHelper.GetTimestampFromDb(moduleFeature.Feature);
                    var storageTimeStamp = _cloudProfileHelper.GetFeatureTimestampFromStorage(moduleFeature.Feature, profile);

                    if (storageTimeStamp == -1)
                    {
                        //set storage timestamp to db timestamp
                        profile.Add(CloudProfileHelper.CloudTimeLabel, dbTimeStamp);
                    }
                    else if (dbTimeStamp > storageTimeStamp)
                    {
                        //set profile timestamp to the newer timestamp( in the db)
                        profile[CloudProfileHelper.CloudTimeLabel] = dbTimeStamp;
                    }
                }
            }
        }

        /// <summary>
        /// Depth first, children are collected before the node's own values. The top call with an
        /// empty parentPath reads values from the subkeys of "M" but not from "M" itself.
        /// </summary>
        public virtual List<CloudProfileValue> GetSubkeyValue(string parentPath, string moduleName, bool isMacros)
        {
            var features = new List<CloudProfileValue>();
            var path = System.IO.Path.Combine(parentPath, moduleName);
            var subDirectories = _profileStorage.GetSubKeyNames(path);
            foreach (var dir in subDirectories)
            {
                var childFeature = GetSubkeyValue(path, dir, isMacros);
                features.AddRange(childFeature);
            }

            if (!string.IsNullOrEmpty(parentPath))
            {
                var feature = _cloudProfileHelper.GetProfileValues(_profileStorage, path, isMacros);

                features.AddRange(feature);
            }

            return features;
        }

        public virtual void WriteModuleValuesToStorage()
        {
            foreach (var value in ModuleValues ?? new List<CloudProfileValue>())
            {
                _cloudProfileHelper.WriteProfileValueToFileStorage(value, _profileStorage);
            }
        }

        /// <summary>
        /// Each profile is keyed in the database by its feature combined with its first key other
        /// than the time label, so feature "Lighting" and key "Brightness" give the
        /// Lighting\Brightness path.
        /// </summary>
        private void SetModuleTimesStampsFromDb(CloudProfileUtilities cloudProfileUtilities)
        {
            //for each feature set latest timestamp between storage and db
            foreach (var moduleFeature in ModuleValues)
            {
                foreach (var profile in moduleFeature.Data)
                {
                    var name = profile.Keys.Where(x => !x.Equals(CloudProfileHelper.CloudTimeLabel)).FirstOrDefault();
                    // A profile with no key other than the time label has no name to look up, so
                    // it is skipped.
                    if (string.IsNullOrEmpty(name))
                    {
                        //Unexpected
                        continue;
                    }
                    var dbTimeStamp = cloudProfileUtilities.GetTimestampFromDb(System.IO.Path.Combine(moduleFeature.Feature, name));
                    var storageTimeStamp = cloudProfileUtilities.GetFeatureTimestampFromStorage(System.IO.Path.Combine(moduleFeature.Feature, name), profile);
                    this.LogInfo($"{moduleFeature.Feature} database timestamp is {dbTimeStamp}; storage timestamp is {storageTimeStamp}");

                    // When both the storage and the database have no timestamp, the current Unix
                    // seconds are written to the database and also stamped on the profile.
                    if (storageTimeStamp < 0)
                    {
                        if (dbTimeStamp < 0)//feature is not in db or storage
                        {
                            //set db timestamp to current time
                            if(_cloudProfileHelper == null)
                            {
                                _cloudProfileHelper = new CloudProfileHelper();
                            }
                            dbTimeStamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                            _cloudProfileHelper?.SetFeatureTimestampInDb(System.IO.Path.Combine(moduleFeature.Feature, name), dbTimeStamp);
                        }
                        //may not have been setup to store timestamps yet
                        profile.Add(CloudProfileHelper.CloudTimeLabel, dbTimeStamp);
                    }
                    else if (dbTimeStamp > storageTimeStamp)
                    {
                        //set profile timestamp to the newer profile
                        profile[CloudProfileHelper.CloudTimeLabel] = dbTimeStamp;
                    }
                }
            }
        }
    }
}
