/*
 * Lets callers open registry keys from a single path such as "HKEY_CURRENT_USER\Software\App"
 * instead of a hive and subkey pair. Every public method first splits the path with
 * SplitRegistryHiveAndSubkey. It then passes the subkey, hive, writeable flag and view to the
 * matching IRegistryService call. The Try variants turn any exception, whether from a bad path or
 * from the service, into a false result.
 */
using Microsoft.Win32;
using System;
using System.Globalization;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;


namespace IXVEVO.Omen.Core.Utilities.Extensions
{
    public static class IRegistryServiceExtensions
    {
        /// <summary>
        /// An invalid path throws ArgumentNullException or ArgumentException from the split before
        /// the service is called.
        /// </summary>
        public static IRegistryKey GetOrCreateRegistryKeyFromPath(this IRegistryService registryService, string fullKey, bool writeable = false, RegistryView registryView = RegistryView.Default)
        {
            SplitRegistryHiveAndSubkey(fullKey, out var registryHive, out var subKey);

            return registryService.GetOrCreateRegistryKey(subKey, registryHive, writeable, registryView);
        }

        public static IRegistryKey GetRegistryKeyFromPath(this IRegistryService registryService, string fullKey, bool writeable = false, RegistryView registryView = RegistryView.Default)
        {
            SplitRegistryHiveAndSubkey(fullKey, out var registryHive, out var subKey);

            return registryService.GetRegistryKey(subKey, registryHive, writeable, registryView);
        }

        public static bool TryGetOrCreateRegistryKeyFromPath(this IRegistryService registryService, string fullKey, out IRegistryKey registryKey, bool writeable = false, RegistryView registryView = RegistryView.Default)
        {
            try
            {
                SplitRegistryHiveAndSubkey(fullKey, out var registryHive, out var subKey);

                return registryService.TryGetOrCreateRegistryKey(subKey, registryHive, out registryKey, writeable, registryView);
            }
            catch (Exception)
            {
                // The out parameter must be assigned on every return path, so the key is set to
                // null when either the split or the service throws.
                registryKey = null;
                return false;
            }
        }

        public static bool TryGetRegistryKeyFromPath(this IRegistryService registryService, string fullKey, out IRegistryKey registryKey, bool writeable = false, RegistryView registryView = RegistryView.Default)
        {
            try
            {
                SplitRegistryHiveAndSubkey(fullKey, out var registryHive, out var subKey);

                return registryService.TryGetRegistryKey(subKey, registryHive, out registryKey, writeable, registryView);
            }
            catch (Exception)
            {
                registryKey = null;
                return false;
            }
        }

        /// <summary>
        /// For example, "hkey_local_machine\SOFTWARE\Foo" splits at the first backslash into hive
        /// LocalMachine and subkey "SOFTWARE\Foo". Only the hive part is uppercased, so the subkey
        /// keeps its case.
        /// </summary>
        private static void SplitRegistryHiveAndSubkey(string fullKey, out RegistryHive registryHive, out string subKey)
        {
            // Whitespace-only input is also rejected with ArgumentNullException, not just null.
            if (string.IsNullOrWhiteSpace(fullKey))
            {
                throw new ArgumentNullException(nameof(fullKey));
            }

            var firstBackslashIndex = fullKey.IndexOf("\\");
            // A bare hive name such as "HKEY_USERS" has no backslash and is rejected.
            // "HKEY_USERS\" passes, with an empty subkey.
            if (firstBackslashIndex == -1)
            {
                throw new ArgumentException(nameof(fullKey));
            }

            // Uppercasing with the invariant culture makes hive names case-insensitive without
            // culture-specific letter rules.
            var hiveString = fullKey.Substring(0, firstBackslashIndex).ToUpper(CultureInfo.InvariantCulture);

            subKey = fullKey.Substring(firstBackslashIndex + 1);

            switch (hiveString)
            {
                case "HKEY_CLASSES_ROOT":
                    registryHive = RegistryHive.ClassesRoot;
                    break;
                case "HKEY_CURRENT_CONFIG":
                    registryHive = RegistryHive.CurrentConfig;
                    break;
                case "HKEY_CURRENT_USER":
                    registryHive = RegistryHive.CurrentUser;
                    break;
                case "HKEY_DYN_DATA":
                    registryHive = (RegistryHive)(-2147483642); // HKEY_DYN_DATA
                    break;
                case "HKEY_LOCAL_MACHINE":
                    registryHive = RegistryHive.LocalMachine;
                    break;
                case "HKEY_PERFORMANCE_DATA":
                    registryHive = RegistryHive.PerformanceData;
                    break;
                case "HKEY_USERS":
                    registryHive = RegistryHive.Users;
                    break;
                // Short forms such as "HKLM" are not recognized and throw ArgumentException.
                default:
                    throw new ArgumentException(nameof(fullKey));
            }
        }
    }
}
