/*
 * Deletes a fixed set of privacy-related values from the settings subkey under the current user
 * hive. The key is opened writable, its value names are read, and each name found in the set is
 * deleted. An exception while deleting is logged and stops the remaining deletions. Once the key
 * is opened it is disposed in every case, and failure to open it only logs a warning.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;

namespace IXVEVO.Omen.Application.Background.App.Internal.RegistryMigrations
{
    internal sealed class PrivacyRegistryMigration : IRegistryMigration
    {
        public void Execute(IRegistryService registryService)
        {
            var privacyPolicyKeys = new HashSet<string>()
            {
                "PrivacyPermissionGranted",
                "PrivacyPermissionOptions",
                "PrivacySeen2",
                "PrivacySeenChina",
                "SouthKoreaPrivacySeen",
            };

            if (registryService.TryGetRegistryKey(
                    OmenRegistryPaths.SettingsSubKey,
                    Microsoft.Win32.RegistryHive.CurrentUser,
                    out var registryKey,
                    writeable: true
                )
            )
            {
                try
                {
                    var valueNames = registryKey?.GetValueNames() ?? Array.Empty<string>();
                    foreach (var valueName in valueNames)
                    {
                        // Set lookup uses the default ordinal comparer, so a name must match in
                        // exact case to be removed.
                        if (privacyPolicyKeys.Contains(valueName) && registryKey != null)
                        {
                            // With throwOnMissingValue false, a value that disappears after
                            // enumeration does not throw.
                            registryKey.DeleteValue(valueName, throwOnMissingValue: false);
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.LogException(ex);
                }
                finally
                {
                    registryKey?.Dispose();
                }
            }
            else
            {
                this.LogWarn("Unable to open " + OmenRegistryPaths.SettingsSubKey);
            }
        }
    }
}
