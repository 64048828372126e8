/*
 * Answers whether a particular registry key exists under the current user's hive. IsOGHInstalled
 * passes a fixed full key path to CheckRegistryKeyExists. That method asks GetRegistryKey to split
 * the hive prefix from the subkey and open it, and treats a null result as absent. The lookup
 * methods are virtual, so a subclass can replace them. Failures are logged and reported as a
 * missing key instead of being thrown.
 */
using Microsoft.Win32;
using System;

namespace IXVEVO.UnifiedLogin.Utilities
{
    public class ULRegistryHelper
    {
        /// <summary>
        /// Checks whether the registry key of the OGH app exists
        /// </summary>
        /// <returns>
        /// true if the key exists
        /// </returns>
        public virtual bool IsOGHInstalled()
        {
            return CheckRegistryKeyExists(
              "HKEY_CURRENT_USER\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\AppHost\\IndexedDB\\AD2F1837.OMENCommandCenter_v10z8vjag6ke6");
        }

        internal virtual bool CheckRegistryKeyExists(string key)
        {
            bool status = false;

            Log.Info("--> CheckRegistryKeyExists");

            // A null from GetRegistryKey counts as not existing, whether the key is absent, the
            // prefix is unknown or an exception was logged.
            if (GetRegistryKey(key) != null)
            {
                Log.Info("CheckRegistryKeyExists: Registry key exists");
                status = true;
            }
            else
            {
                Log.Info("CheckRegistryKeyExists: Registry key does not exist");
            }

            Log.Info("<-- CheckRegistryKeyExists");
            return status;
        }

        internal virtual RegistryKey GetRegistryKey(string key)
        {
            RegistryKey hive = null;
            RegistryKey registryKey = null;
            string subKey = null;
            
            try
            {
                // Only HKEY_CURRENT_USER and its HKCU short form are recognised; any other hive,
                // or a null key, matches no case and leaves subKey null.
                switch (key)
                {
                    case string s when s.StartsWith("HKEY_CURRENT_USER"):
                        // Skips the 17-character hive name plus its backslash, so
                        // "HKEY_CURRENT_USER\SOFTWARE\X" becomes "SOFTWARE\X".
                        subKey = key.Substring(18);
                        hive = Registry.CurrentUser;
                        break;

                    case string s when s.StartsWith("HKCU"):
                        // Skips "HKCU" and its backslash. A bare "HKCU" is too short for
                        // Substring(5); that exception is logged below and subKey stays null.
                        subKey = key.Substring(5);
                        hive = Registry.CurrentUser;
                        break;
                }
            }
            catch (Exception e)
            {
                Log.Info("GetRegistryKey: exception: " + e.Message);
            }

            if (!string.IsNullOrEmpty(subKey) && hive != null)
            {
                try
                {
                    // Opened read-only. A missing subkey returns null and access errors are
                    // logged, and both give a null result.
                    registryKey = hive.OpenSubKey(subKey);
                }
                catch (Exception e)
                {
                    Log.Info("GetRegistryKey: exception: " + e.Message);
                }
            }

            return registryKey;
        }
    }
}
