/*
 * Clears rewards-related registry data under the current user hive in three steps: the
 * DeviceCheckOverride value at the Omen root key, every value in the Ipc subkey whose name
 * contains "Rewards", and the listed names in the settings subkey. The steps run in that order
 * inside one try, so an exception in one step skips the rest and is logged. Subkeys that cannot be
 * opened are skipped without any message.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using Microsoft.Win32;

namespace IXVEVO.Omen.Application.Background.App.Internal.RegistryMigrations
{
    internal sealed class RewardsRegistryMigration : IRegistryMigration
    {
        /// <summary>
        /// Exact value names removed from the settings subkey; matching is case-sensitive.
        /// </summary>
        private HashSet<string> RewardsSettingRegistryKeys { get; } = new HashSet<string>()
        {
            "HasSeenRewards",
            "RewardsBannerAcknowledged",
            "RewardsOnboardingCompleted",
            "RewardsSeen",
            "VersusPermissionGranted",
            "ViewedRewards"
        };

        public void Execute(IRegistryService registryService)
        {
            // Both keys are declared outside the try so that the finally block can dispose
            // whichever ones were opened before a failure.
            IRegistryKey ipcRegistryKey = null;
            IRegistryKey settingsRegistryKey = null;
            try
            {
                DeleteRewardsOmenRootRegistryValues(registryService);

                if (registryService.TryGetRegistryKey(
                        OmenRegistryPaths.SubKey + @"\Ipc",
                        RegistryHive.CurrentUser,
                        out ipcRegistryKey,
                        writeable: true
                        )
                    )
                {
                    DeleteRewardsOmenIpcRegistryValues(ipcRegistryKey);
                }

                if (registryService.TryGetRegistryKey(
                        OmenRegistryPaths.SettingsSubKey,
                        RegistryHive.CurrentUser,
                        out settingsRegistryKey,
                        writeable: true
                    )
                )
                {
                    DeleteOmenSettingRegistryValues(settingsRegistryKey);
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }
            finally
            {
                ipcRegistryKey?.Dispose();
                settingsRegistryKey?.Dispose();
            }
        }

        private void DeleteRewardsOmenIpcRegistryValues(IRegistryKey registryKey)
        {
            var valueNames = registryKey?.GetValueNames() ?? Array.Empty<string>();
            foreach (var valueName in valueNames)
            {
                // This is an ordinal substring test, so for example "RewardsSeen" or
                // "LastRewardsSync" is deleted while "rewardsSeen" is kept.
                if (valueName.Contains("Rewards") && registryKey != null)
                {
                    registryKey.DeleteValue(valueName, throwOnMissingValue: false);
                }
            }
        }
        
        private void DeleteRewardsOmenRootRegistryValues(IRegistryService registryService)
        {
            // The root key is opened and disposed inside this helper, before the Ipc subkey is
            // opened in Execute.
            if (!registryService.TryGetRegistryKey(
                    OmenRegistryPaths.SubKey,
                    RegistryHive.CurrentUser,
                    out var registryKey,
                    writeable: true
                )
            )
            {
                return;
            }

            // Passing throwOnMissingValue false means an absent value is not treated as an error.
            registryKey?.DeleteValue("DeviceCheckOverride", throwOnMissingValue: false);
            registryKey?.Dispose();
        }

        private void DeleteOmenSettingRegistryValues(IRegistryKey registryKey)
        {
            var valueNames = registryKey?.GetValueNames() ?? Array.Empty<string>();
            foreach (var valueName in valueNames)
            {
                if (RewardsSettingRegistryKeys.Contains(valueName) && registryKey != null)
                {
                    registryKey.DeleteValue(valueName, throwOnMissingValue: false);
                }
            }
        }
    }
}
