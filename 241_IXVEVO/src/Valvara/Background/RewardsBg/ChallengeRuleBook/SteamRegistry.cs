/*
 * Reads Steam's install folder from the current user's registry and returns an empty string when
 * the key or value is missing. Forward slashes are turned into backslashes, so "C:/Games/Steam"
 * becomes "C:\Games\Steam".
 */
namespace IXVEVO.Omen.Background.RewardsBg.ChallengeRuleBook
{
    using Microsoft.Win32;
    using static IXVEVO.Omen.Core.Common.Utilities.OMENEventSource;

    public class SteamRegistry
    {
        private const string SteamRegistryPath = @"Software\Valve\Steam";

        public static string SteamPath
        {
            get
            {
                // The key is reopened and disposed on every read, so nothing is cached.
                using (RegistryKey steamRegistryKey = Registry.CurrentUser.OpenSubKey(SteamRegistryPath))
                {
                    if (steamRegistryKey == null)
                    {
                        Log.Info("Steam Registry Key does not exist.");
                        return string.Empty;
                    }

                    // A value that is not a string becomes null through the as cast, and the next
                    // line maps it to empty.
                    var registryValue = steamRegistryKey.GetValue("SteamPath", string.Empty) as string;
                    registryValue = (registryValue ?? string.Empty);
                    if (!string.IsNullOrEmpty(registryValue))
                    {
                        registryValue = registryValue.Replace("/", @"\");
                    }

                    return registryValue;
                }
            }
        }
    }
}
