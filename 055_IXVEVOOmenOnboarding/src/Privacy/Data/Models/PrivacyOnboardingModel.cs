/*
 * Defines the serialized shapes for privacy onboarding. One is a configuration option whose name
 * and value map to the JSON keys "name" and "value". The other is a base for shared-file settings,
 * with a path built from a directory and file name, and a mutex name.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;
using IXVEVO.Omen.Onboarding.Privacy.Enums;

namespace IXVEVO.Omen.Onboarding.Privacy.Data.Models
{
    [DataContract]
    public sealed class PrivacyOnboardingConfigurationOptionModel
    {
        [DataMember(Name = "name")]
        public string Name { get; internal set; }

        [DataMember(Name = "value")]
        public PrivacyOnboardingConfigurationOptionValue Value { get; internal set; }
    }

    public abstract class PrivacyOnboardingFileInfoBase : IPrivacyOnboardingFileInfo
    {
        /// <summary>
        /// Path.Combine throws on a null argument, so DirectoryPath must be set before FilePath is
        /// read.
        /// </summary>
        public string FilePath => System.IO.Path.Combine(this.DirectoryPath, this.FileName);

        public string DirectoryPath { get; set; }

        public string FileName { get; set; } = Constants.SharedFile.DEFAULT_SHARED_PRIVACY_FILE;

        public string Mutex { get; set; } = Constants.SharedFile.DEFAULT_PRIVACY_MUTEX;
    }
}
