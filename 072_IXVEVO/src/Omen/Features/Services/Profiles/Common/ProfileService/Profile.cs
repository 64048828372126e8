using IXVEVO.Omen.Features.Services.Profiles.Common.Storage;
using Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructures;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.Extensions;
using System.Diagnostics;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService
{
    /// <summary>
    /// Profile metadata saved through ProfileStorage; IsDefault is derived from Id and is not
    /// stored.
    /// </summary>
    public class Profile : IProfile
    {
        public static readonly string DefaultProfileId;
        public const string ProfileModuleName = "OmenProfile";
        public const string KeyOfProfile = "Profile";

        #region Instructors
        public Profile()
            : this(String.Empty, String.Empty, false, new List<string>(), false)
        {
        }

        public Profile(IProfileMetadata metadata): this()
        {
            AppList = metadata.AppList;
            CreatedTime = metadata.CreatedTime;
            IconChangeTimestamp = metadata.IconChangeTimestamp;
            IconPath = metadata.IconPath;
            Id = metadata.Id;
            // The default profile is the one whose Id equals the all-zero Guid string set in the
            // static constructor.
            IsDefault = Id.Equals(DefaultProfileId);
            IsIconCustom = metadata.IsIconCustom;
            IsManualSelected = metadata.IsManualSelected;
            LegacyIsPersistent = metadata.LegacyIsPersistent;
            Name = metadata.Name;
        }

        /// <summary>
        /// Instructor for generating new profile which can be saved into hard-disk
        /// </summary>
        /// <param name="profileName">Display name of the profile </param>
        /// <param name="iconPath">Icon binary file for the specfied profile</param>
        /// <param name="isIconCustom">Indicator to show whether the icon is customized or default</param>
        /// <param name="appList">Name list of applications which is used when profile is triggerd automatically</param>
        public Profile(string profileName, string iconPath, bool isIconCustom, List<string> appList)
            : this(profileName, iconPath, isIconCustom, appList, false)
        {
        }

        /// <summary>
        /// Instructor for generating new profile which can be saved into hard-disk
        /// </summary>
        /// <param name="profileName">Display name of the profile </param>
        /// <param name="iconPath">Icon binary file for the specfied profile</param>
        /// <param name="isIconCustom">Indicator to show whether the icon is customized or default</param>
        /// <param name="appList">Name list of applications which is used when profile is triggerd automatically</param>
        /// <param name="isManual">Indicator which indicates if the created profile should be set manually</param>
        public Profile(string profileName, string iconPath, bool isIconCustom, List<string> appList, bool isManual)
        {
            Id = Guid.NewGuid().ToString();
            Name = profileName;
            IconPath = iconPath;
            IsIconCustom = isIconCustom;
            AppList = appList;
            IsManualSelected = isManual;
        }

        /// <summary>
        /// Instructor for generating a  new profile from the existing profiles
        /// </summary>
        /// <param name="profileId">Id for the specified existing profile</param>
        public Profile(string profileId) : this()
        {
            // If the stored profile is missing or its Id differs, this object keeps the empty
            // values and the new Guid set by the parameterless constructor.
            Profile p = (Profile)ProfileStorage.LoadProfile(profileId);

            //check profileObject is valid, or there are profile files in hard-disk
            if (p != null && p.Id == profileId)
            {
                InitFromProfile(p);

                //Since this is an existing profile, assign the id of this object to be profileId
                Id = profileId;
            }
        }

        /// <summary>
        /// Instructor for generating a new profile from an existing profile
        /// </summary>
        /// <param name="p">Original profile object which to be cloned</param>
        public Profile(Profile p)
        {
            // The clone gets a new Id, and its AppList is the same list instance as the source's,
            // so editing one list changes both.
            InitFromProfile(p);
        }

        #endregion

        #region Properties

        [JsonProperty]
        public string Id { get; set; }
        [JsonProperty]
        public string Name { get; set; }
        [JsonProperty]
        public string IconPath { get; set; }
        [JsonProperty]
        public bool IsIconCustom { get; set; }
        [JsonProperty]
        public long IconChangeTimestamp { get; set; }
        [JsonProperty]
        public List<string> AppList { get; set; }
        [JsonProperty]
        public bool IsManualSelected { get; set; }
        [JsonProperty("IsPersistent")]
        public bool LegacyIsPersistent { get; set; }
        [JsonProperty]
        public long CreatedTime { get; set; }

        /// <summary>
        /// The empty private setter lets JSON deserialization assign to the property without
        /// changing the value, which is always computed from Id.
        /// </summary>
        public bool IsDefault { get { return Id.Equals(DefaultProfileId); } private set { } }
        #endregion

        #region Interface methods

        /// <summary>
        /// Arrange profile object into a json string
        /// </summary>
        /// <returns>Json string of profile name, appkey list</returns>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Save profile properties into storage
        /// </summary>
        /// <returns>Indicator to show the process is done or not</returns>
        public bool Serialize(bool updateTimestamp = true)
        {
            StackTrace stackTrace = new StackTrace();
            // Frame 1 is the caller, so the log line records which method triggered the save.
            this.LogInfo($"Serialize profile {Id}{stackTrace.GetFrame(1).GetMethod().Name}", nameof(Serialize));
            return ProfileStorage.SaveProfile(this, updateTimestamp);
        }

        /// <summary>
        /// Copy the values of another profile object under a new id
        /// </summary>
        private void InitFromProfile(Profile p)
        {
            Id = Guid.NewGuid().ToString();
            Name = p.Name;
            IconPath = p.IconPath;
            IsIconCustom = p.IsIconCustom;
            AppList = p.AppList;
            CreatedTime = p.CreatedTime;
            IsManualSelected = p.IsManualSelected;
        }

        public void InitFrom(string srcId)
        {
            // Copies the stored settings of srcId under this profile's Id; the metadata in this
            // object is not changed.
            ProfileStorage.CopyProfile(srcId, Id);
        }

        /// <summary>
        /// Delete the storage object of current profile
        /// </summary>
        /// <returns>Indicator to show the process is done or not</returns>
        public bool DiscardSerialization()
        {
            return ProfileStorage.DeleteProfile(this);
        }

        #endregion

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is Profile))
            {
                return false;
            }

            // Equality checks only Id, Name, IconPath and IsManualSelected; AppList, timestamps
            // and icon flags are not compared.
            return ((Profile)obj).Id == this.Id &&
                ((Profile)obj).Name == this.Name &&
                ((Profile)obj).IconPath == this.IconPath &&
                ((Profile)obj).IsManualSelected == this.IsManualSelected;
        }

        public override int GetHashCode()
        {
            // Throws NullReferenceException if Name or IconPath is null.
            return Id.GetHashCode() + Name.GetHashCode() + IconPath.GetHashCode() + IsManualSelected.GetHashCode();
        }

        static Profile()
        {
            Guid anEmptyGuid = Guid.Empty;
            DefaultProfileId = anEmptyGuid.ToString();
        }
    }
}
