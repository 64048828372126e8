/*
 * Describes one registry value a tweak touches: its root, path and value name, the value written
 * when boosting and when restoring, and a live read of the current value.
 */
using Microsoft.Win32;
using IXVEVO.Omen.Core.Common.Extensions;
using System;

namespace SystemCleanerLib.TweaksOptimizer
{
    public class TweaksRegistry
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public bool State { get; set; }
        public RegistryKey Root { get; set; }
        public string Path { get; set; }
        public string Key { get; set; }
        public object BoosterValue { get; set; }
        public object DefaultValue { get; set; }
        /// <summary>
        /// Read from the registry on every access, never cached. For the current-user root each
        /// logged-on user's hive is read in turn and the last one wins; the result is null when
        /// there are no users, the value is missing, or an exception occurs.
        /// </summary>
        public object CurrentValue
        {
            get
            {
                object currentValue = null;
                try
                {
                    if (Root == Registry.CurrentUser)
                    {
                        IXVEVO.Omen.Core.Common.Utilities.WindowsIdentityHelper.GetLoggedOnUsers().ForEach(user =>
                        {
                            var regKey = $"{"HKEY_USERS"}\\{user.Owner.Value}\\{Path}";
                            currentValue = Registry.GetValue(regKey, Key, null);
                        });
                    }
                    else
                    {
                        var value = Root.OpenSubKey(Path, true)?.GetValue(Key);
                        currentValue = value;
                    }
                }
                catch (Exception e)
                {
                    this.LogError("CurrentValue  exception = " + e.Message, "CurrentValue");
                }
                return currentValue;
            }
        }
    }
}
