/*
 * Reads and writes the BoostAll boolean under the settings subkey of HKEY_CURRENT_USER, opening or
 * creating that key with write access and disposing it after each call. The getter returns the
 * stored value when one exists. Otherwise it seeds the value from the first-run flag and saves it,
 * so later reads find it. The setter overwrites unconditionally.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Features.Services.Games.Common.Utils;
using Microsoft.Win32;
using System;
using System.Linq;

namespace IXVEVO.Omen.Features.Services.Games.Module.Utilities
{
    public class BoostService : IBoostService
    {
        /// <summary>
        /// The registry service is stored without a null check, so a null argument fails only when
        /// a method first uses it.
        /// </summary>
        public BoostService(IRegistryService registryService)
        {
            RegistryService = registryService;
        }

        private IRegistryService RegistryService { get; }

        public bool GetOrCreateBoostAllRegistryKeyValue()
        {
            using (var registryKey = RegistryService.GetOrCreateRegistryKey(
                       IXVEVO.Omen.Core.Utilities.RegistryProvider.OmenRegistryPaths.SettingsSubKey,
                       RegistryHive.CurrentUser, true))
            {
                // The name lookup ignores case, matching how registry value names behave.
                if (registryKey.GetValueNames().Contains(GameLauncherStatics.BoostAll, StringComparer.OrdinalIgnoreCase))
                {
                    return registryKey.GetBooleanValue(GameLauncherStatics.BoostAll, GameLauncherStatics.BoostAllDefaultValue);
                }

                // A missing first-run value counts as a first run. On a first run the seeded value
                // is BoostAllDefaultValue; otherwise it is false. For example, FirstRun stored as
                // false gives BoostAll=false.
                var firstRun = registryKey.GetBooleanValue(GameLauncherStatics.FirstRunRegistryKey, true);
                var firstBoost = firstRun ? GameLauncherStatics.BoostAllDefaultValue : false;
                this.LogInfo($"No BoostAll key present. Creating key with value: {firstBoost}.");

                // Persisting here sends every later call down the early-return branch above.
                registryKey.SetBooleanValue(GameLauncherStatics.BoostAll, firstBoost);

                return firstBoost;
            }
        }

        /// <summary>
        /// Creates the key if needed and writes the value whether or not it already exists.
        /// </summary>
        public void SetBoostAllRegistryKeyValue(bool value)
        {
            using (var registryKey = RegistryService.GetOrCreateRegistryKey(
                       IXVEVO.Omen.Core.Utilities.RegistryProvider.OmenRegistryPaths.SettingsSubKey,
                       RegistryHive.CurrentUser, true))
            {
                registryKey.SetBooleanValue(GameLauncherStatics.BoostAll, value);
            }
        }
    }
}
