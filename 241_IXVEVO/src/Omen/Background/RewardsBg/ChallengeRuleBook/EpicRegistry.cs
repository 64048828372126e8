/*
 * Reads the Epic Games launcher's AppDataPath value from HKEY_LOCAL_MACHINE under the WOW6432Node
 * branch, and returns an empty string when the key or value is missing.
 */
using System;
using IXVEVO.Omen.Core.Common.Utilities;
using Microsoft.Win32;

namespace IXVEVO.Omen.Background.RewardsBg.ChallengeRuleBook
{
    public class EpicRegistry
    {
        private const string EpicRegistryPath = @"SOFTWARE\WOW6432Node\Epic Games\EpicGamesLauncher";

        /// <summary>
        /// Callers treat an empty string as "launcher not installed".
        /// </summary>
        public static string EpicLauncherPath
        {
            get
            {
                // The key is opened and disposed on every get, so each read of this property
                // queries the registry again.
                using (var keyLocation = Registry.LocalMachine.OpenSubKey(EpicRegistryPath))
                {
                    if (keyLocation == null)
                    {
                        OMENEventSource.Log.Info("Epic Registry Key does not exist.");
                        return String.Empty;
                    }

                    // "AppDataPath" is a full path to the launcher's related files, not to an installed game directory
                    return keyLocation.GetValue("AppDataPath", String.Empty) as String ?? String.Empty;
                }
            }
        }
    }
}
