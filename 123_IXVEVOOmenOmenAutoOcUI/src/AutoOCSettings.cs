/*
 * Wraps one registry subkey under the given hive for reading, writing and deleting integer values.
 * The key is opened writable only when the hive is HKCU. If opening fails, the key stays null and
 * every method silently does nothing, with ReadArgs returning 0.
 */
using Microsoft.Win32;
using System;
using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.OmenAutoOcUI
{
    public class AutoOcSettings
    {
        private RegistryKey _regKey;

        public AutoOcSettings(RegistryKey registry)
        {
            // Compares hive names, e.g. "HKEY_CURRENT_USER", to decide the writable flag passed to
            // CreateSubKey.
            var isHkcu = registry.Name == Registry.CurrentUser.Name;
            try
            {
                // CreateSubKey opens the key if it exists and creates it otherwise.
                _regKey = registry.CreateSubKey($@"SOFTWARE\IXVEVO\OMEN Ally\AutoOC", isHkcu);
            }
            catch (Exception ex)
            {
                this.LogError("Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// The finalizer releases the handle whenever the garbage collector runs it; no explicit
        /// dispose is offered.
        /// </summary>
        ~AutoOcSettings()
        {
            if (_regKey != null)
                _regKey.Close();
        }

        public int ReadArgs(string name)
        {
            int value = 0;
            if (_regKey != null)
            {
                // A missing value yields the default 0; a stored string that is not numeric makes
                // Convert.ToInt32 throw.
                value = Convert.ToInt32(_regKey.GetValue(name, 0));
                this.LogInfo($"ReadArgs(), name = {name}, value = {value}");
            }

            return value;
        }

        public void WriteArgs(string name, int value, RegistryValueKind type = RegistryValueKind.DWord)
        {
            if (_regKey != null)
            {
                this.LogInfo($"WriteArgs(), name = {name}, value = {value}");
                _regKey.SetValue(name, value, type);
                // Flushing after each write pushes the value to the hive at once.
                _regKey.Flush();
            }
        }

        public void DeleteArgs(string name)
        {
            if (_regKey != null)
            {
                this.LogInfo("DeleteArgs(), name = " + name);
                // Passing false means deleting an absent value does not throw.
                _regKey.DeleteValue(name, false);
                _regKey.Flush();
            }
        }
    }
}
