/*
 * A serializable privacy model and an equality comparer for it. The model stores option name/value
 * pairs and, on every assignment of the options array, derives a flags value for the options
 * answered Yes. Clone copies the scalar fields only, while DeepClone also copies each option. The
 * comparer treats two models as equal when their scalar fields match and their options match by
 * name, in any order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IXVEVO.Omen.Onboarding.Privacy.Constants;
using IXVEVO.Omen.Onboarding.Privacy.Enums;

namespace IXVEVO.Omen.Onboarding.Privacy.Data.Models
{
    /// <summary>
    /// Data contract serialization includes only members marked DataMember, under the names given;
    /// ConfigurationOptionSelections is excluded and is derived through the options setter instead.
    /// </summary>
    [DataContract]
    public sealed class PrivacyOnboardingModel
    {
        [DataMember(Name = "configurationOptions")]
        public PrivacyOnboardingConfigurationOptionModel[] ConfigurationOptions
        {
            get { return _configurationOptions; }
            internal set
            {
                // Assigning null stores the shared empty array instead.
                if (value == null)
                {
                    value = s_defaultConfigurationOptions;
                }

                // Rebuilt from scratch on each assignment: [Advertising=Yes, AppAnalytics=Yes,
                // PersonalizedSuggestions=No] gives Advertising | Analytics, and other names or
                // any value but Yes add nothing. Changing an element's Value in place does not
                // update these flags; assign a new array to refresh them.
                var configurationOptionSelections = ConfigurationOptionSelections.None;
                for (var i = 0; i < value.Length; i++)
                {
                    var privacyOnboardingConfigurationOptionModel = value[i];
                    if (privacyOnboardingConfigurationOptionModel.Name.Equals(ConfigurationOptionNames.Advertising) && privacyOnboardingConfigurationOptionModel.Value == PrivacyOnboardingConfigurationOptionValue.Yes)
                    {
                        configurationOptionSelections |= ConfigurationOptionSelections.Advertising;
                    }
                    else if (privacyOnboardingConfigurationOptionModel.Name.Equals(ConfigurationOptionNames.PersonalizedSuggestions) && privacyOnboardingConfigurationOptionModel.Value == PrivacyOnboardingConfigurationOptionValue.Yes)
                    {
                        configurationOptionSelections |= ConfigurationOptionSelections.PersonalizedSuggestions;
                    }
                    else if (privacyOnboardingConfigurationOptionModel.Name.Equals(ConfigurationOptionNames.AppAnalytics) && privacyOnboardingConfigurationOptionModel.Value == PrivacyOnboardingConfigurationOptionValue.Yes)
                    {
                        configurationOptionSelections |= ConfigurationOptionSelections.Analytics;
                    }
                }

                ConfigurationOptionSelections = configurationOptionSelections;
                _configurationOptions = value;
            }
        }

        [IgnoreDataMember]
        public ConfigurationOptionSelections ConfigurationOptionSelections { get; private set; }

        [DataMember(Name = "isUnderAge")]
        public bool IsUnderAge { get; internal set; }

        [DataMember(Name = "modifiedDate")]
        public DateTime? ModifiedDate { get; internal set; }

        [DataMember(Name = "userId")]
        public String UserId { get; internal set; } = String.Empty;

        /// <summary>
        /// Internal members marked DataMember are still written and read by the data contract
        /// serializer.
        /// </summary>
        [DataMember(Name = "version")]
        internal Version Version { get; set; }

        [DataMember(Name = "countryCode")]
        internal String CountryCode { get; set; } = String.Empty;

        /// <summary>
        /// Shallow copy of the scalar fields only: the clone starts with the empty options array,
        /// no selections and a null ModifiedDate.
        /// </summary>
        internal PrivacyOnboardingModel Clone()
        {
            return new PrivacyOnboardingModel
            {
                CountryCode = CountryCode,
                IsUnderAge = IsUnderAge,
                UserId = UserId,
                Version = Version
            };
        }

        /// <summary>
        /// Copies each option into a new model object, so editing the clone's options cannot touch
        /// this model's, then assigns them through the setter so the clone's selections are
        /// recomputed.
        /// </summary>
        internal PrivacyOnboardingModel DeepClone()
        {
            Logger.LogInfoInternal("Cloning Privacy Onboarding model.");

            var configurationOptions = new PrivacyOnboardingConfigurationOptionModel[ConfigurationOptions.Length];
            for (var i = 0; i < ConfigurationOptions.Length; i++)
            {
                var configurationOption = ConfigurationOptions[i];
                configurationOptions[i] = new PrivacyOnboardingConfigurationOptionModel
                {
                    Name = configurationOption.Name,
                    Value = configurationOption.Value
                };
            }

            var clone = Clone();
            clone.ConfigurationOptions = configurationOptions;
            return clone;
        }
        
        private static readonly PrivacyOnboardingConfigurationOptionModel[] s_defaultConfigurationOptions = Array.Empty<PrivacyOnboardingConfigurationOptionModel>();
        private PrivacyOnboardingConfigurationOptionModel[] _configurationOptions = s_defaultConfigurationOptions;
    }

    internal sealed class PrivacyOnboardingModelEqualityComparer : IEqualityComparer<PrivacyOnboardingModel>
    {
        /// <summary>
        /// Equal when both are the same reference, or when both are non-null, of the same type, and
        /// have equal options, IsUnderAge, UserId, CountryCode and Version; ModifiedDate is not
        /// compared.
        /// </summary>
        public bool Equals(PrivacyOnboardingModel x, PrivacyOnboardingModel y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x == null || y == null || x.GetType() != y.GetType())
            {
                return false;
            }

            // The Version comparison resolves to the static object.Equals, which treats two nulls
            // as equal.
            return Equals(x.ConfigurationOptions, y.ConfigurationOptions) && x.IsUnderAge == y.IsUnderAge && x.UserId == y.UserId && x.CountryCode == y.CountryCode && Equals(x.Version, y.Version);
        }

        /// <summary>
        /// Order-independent match by name: for each option in x, the first option in y with the
        /// same name must have the same Value. So [A=Yes, B=No] equals [B=No, A=Yes], but [A=Yes,
        /// B=No] against [A=Yes, C=No] fails because B is not found. Null arrays or different
        /// lengths are unequal.
        /// </summary>
        private bool Equals(PrivacyOnboardingConfigurationOptionModel[] x, PrivacyOnboardingConfigurationOptionModel[] y)
        {
            if (x == null || y == null || x.Length != y.Length)
            {
                return false;
            }

            for (var i = 0; i < x.Length; i++)
            {
                var configurationOptionX = x[i];
                var equal = false;

                for (var j = 0; j < y.Length; j++)
                {
                    var configurationOptionY = y[j];
                    if (configurationOptionX.Name.Equals(configurationOptionY.Name))
                    {
                        equal = configurationOptionX.Value == configurationOptionY.Value;
                        break;
                    }
                }

                if (!equal)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Combines the derived selections, IsUnderAge, UserId, CountryCode and Version,
        /// multiplying by 397 before each XOR; unchecked lets the products wrap on overflow instead
        /// of throwing.
        /// </summary>
        public int GetHashCode(PrivacyOnboardingModel obj)
        {
            unchecked
            {
                var hashCode = (int)obj.ConfigurationOptionSelections;
                hashCode = (hashCode * 397) ^ obj.IsUnderAge.GetHashCode();
                hashCode = (hashCode * 397) ^ (obj.UserId != null ? obj.UserId.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (obj.CountryCode != null ? obj.CountryCode.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (obj.Version != null ? obj.Version.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
