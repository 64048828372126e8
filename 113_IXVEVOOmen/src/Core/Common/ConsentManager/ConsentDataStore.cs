/*
 * Persists privacy-consent state as DWORD values under the current user's OMEN Ally Settings
 * registry key. Boolean flags are written as 1 or 0 and read back as true for any nonzero value,
 * while the options integer is stored as given. Static read-only properties do the same reads
 * without an instance. The instance PrivacySeen property uses an injected feature toggle to choose
 * between a China-specific value and the general one. Every access opens the key afresh and
 * disposes it, so nothing is cached between calls.
 */
using Microsoft.Win32;
using IXVEVO.Omen.Core.Utilities;
using System.Diagnostics.CodeAnalysis;

namespace IXVEVO.Omen.Core.Common.ConsentManager
{
    public class ConsentDataStore : IConsentDataStore
    {
        private const string _occSettingsSubKey = @"SOFTWARE\IXVEVO\OMEN Ally\Settings";
        private const string _privacySeenSubKey = @"PrivacySeen2";
        private const string _chinaPrivacySeenSubKey = @"PrivacySeenChina";
        private const string _privacyPermissionGranted = @"PrivacyPermissionGranted";
        private const string _privacyPermissionGrantedVersusSystems = @"VersusPermissionGranted";
        private const string _privacyPermissionOptions = @"PrivacyPermissionOptions";
        private readonly IFeatureToggle _featureToggle;
        /// <summary>
        /// Both path properties name the same key as _occSettingsSubKey under HKEY_CURRENT_USER.
        /// They differ only in letter case, which the registry ignores.
        /// </summary>
        public string OccSettingKey { get { return @"HKEY_CURRENT_USER\SOFTWARE\IXVEVO\OMEN Ally\Settings"; } }
        public string PrivacySettingRegKey { get { return @"HKEY_CURRENT_USER\Software\IXVEVO\OMEN Ally\Settings"; } }

        /// <summary>
        /// True if either the China value or the general value is set, whatever the current region.
        /// </summary>
        public static bool HasSeenAPrivacy
        {
            get
            {
                return GetSettingRegistryKey(_chinaPrivacySeenSubKey) || GetSettingRegistryKey(_privacySeenSubKey);
            }
        }

        public bool PrivacySeen
        {
            get
            {
                // The region check runs on every get and set, so the value used can change if the
                // toggle's answer changes between calls.
                if(UserIsInChina())
                {
                    return GetSettingRegistryKey(_chinaPrivacySeenSubKey);
                }

                return GetSettingRegistryKey(_privacySeenSubKey);
            }
            set
            {
                if (UserIsInChina())
                {
                    SetSettingRegistryKey(_chinaPrivacySeenSubKey, value);
                    return;
                }

                SetSettingRegistryKey(_privacySeenSubKey, value);
            }
        }

        public static bool PrivacyPermissionGrantedReadonly
        {
            get
            {
                return GetSettingRegistryKey(_privacyPermissionGranted);
            }
        }

        public bool PrivacyPermissionGranted
        {
            get
            {
                return GetSettingRegistryKey(_privacyPermissionGranted);
            }
            set
            {
                SetSettingRegistryKey(_privacyPermissionGranted, value);
            }
        }

        public static bool PrivacyPermissionGrantedVersusSystemsReadonly
        {
            get
            {
                return GetSettingRegistryKey(_privacyPermissionGrantedVersusSystems);
            }
        }

        public bool PrivacyPermissionGrantedVersusSystems
        {
            get
            {
                return GetSettingRegistryKey(_privacyPermissionGrantedVersusSystems);
            }
            set
            {
                SetSettingRegistryKey(_privacyPermissionGrantedVersusSystems, value);
            }
        }

        [ExcludeFromCodeCoverage]
        public int GetPrivacyPermissionOptions()
        {
            return GetSettingRegistryIntKey(_privacyPermissionOptions);
        }

        [ExcludeFromCodeCoverage]
        public void SetPrivacyPermissionOptions(int value)
        {
            SetSettingRegistryIntKey(_privacyPermissionOptions, value);
        }

        /// <summary>
        /// Uses the shared FeatureToggle instance. The internal overload lets a different
        /// IFeatureToggle be passed in.
        /// </summary>
        public ConsentDataStore()
            : this(FeatureToggle.Instance)
        { }

        internal ConsentDataStore(IFeatureToggle featureToggle)
        {
            _featureToggle = featureToggle;
        }

        private static bool GetSettingRegistryKey(string subkey)
        {
            // CreateSubKey opens the key, or creates it if it is absent. On a fresh profile the
            // read therefore gets the default 0 and returns false instead of failing.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_occSettingsSubKey))
            {
                // Any nonzero DWORD counts as set, so a stored 2 reads as true. A value stored
                // with a type other than DWORD makes the unboxing cast throw.
                return (int)key.GetValue(subkey, 0) != 0;
            }
        }
        private static int GetSettingRegistryIntKey(string subkey)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_occSettingsSubKey))
            {
                return (int)key.GetValue(subkey, 0);
            }
        }

        private static void SetSettingRegistryKey(string subkey, bool value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_occSettingsSubKey))
            {
                key.SetValue(subkey, value ? 1 : 0, RegistryValueKind.DWord);
            }
        }

        private static void SetSettingRegistryIntKey(string subkey, int value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_occSettingsSubKey))
            {
                key.SetValue(subkey, value, RegistryValueKind.DWord);
            }
        }

        private bool UserIsInChina()
        {
            // Blocks the calling thread until the asynchronous region check completes.
            return _featureToggle.IsRewardsInCn().GetAwaiter().GetResult();
        }
    }
}
