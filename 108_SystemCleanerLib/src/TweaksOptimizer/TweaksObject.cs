/*
 * Base for one tweak category. It holds a snapshot of registry entries grouped by item name and
 * writes each entry's booster or default value, then re-reads the live value to confirm the write.
 * Subclasses supply the entries by overriding GetCurrentSettings, which the constructor calls
 * once. Entries under the current-user root are written to every logged-on user's hive under
 * HKEY_USERS; all others go to their own root. The static Cancel flag is shared by all instances
 * and by SystemTweaksAPI.
 */
using Microsoft.Win32;
using IXVEVO.Omen.Core.Common.Extensions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.Utilities;

namespace SystemCleanerLib.TweaksOptimizer
{
    public abstract class TweaksObject
    {
        /// <summary>
        /// Item name to registry entries, filled once by the constructor and not refreshed later.
        /// </summary>
        protected Dictionary<string, List<TweaksRegistry>> data;
        /// <summary>
        /// Static, so setting it stops boosts and scans in every category; nothing here resets it
        /// to false.
        /// </summary>
        public static bool Cancel { get; set; } = false;
        public string DisplayName { get; set; }

        private List<string> _boostCache = new List<string>();

        /// <summary>
        /// C# runs the subclass override of a virtual method called here before the subclass
        /// constructor body, so an override must not rely on fields that constructor sets.
        /// </summary>
        public TweaksObject()
        {
            data = GetCurrentSettings();
        }
        /// <summary>
        /// The base returns null, which leaves data null; Boost or Restore with any item would then
        /// throw at the data lookup.
        /// </summary>
        public virtual Dictionary<string, List<TweaksRegistry>> GetCurrentSettings()
        {
            return null;
        }

        public virtual Dictionary<string, List<TweaksRegistry>> GetDefaultSettings()
        {
            return null;
        }

        /// <summary>
        /// Writes the booster value of every entry of each requested item and reports an item true
        /// only if all of its entries read back equal to that value.
        /// </summary>
        public virtual Dictionary<string, bool> Boost(List<string> boostItems)
        {
            var resultList = new Dictionary<string, bool>();
            _boostCache.Clear();
            boostItems?.ForEach(i =>
            {
                var boostCount = 0;
                // The lookup sits outside the try, so an item name missing from data throws
                // KeyNotFoundException out of Boost to the caller.
                data[i]?.ForEach(x =>
                {
                    try
                    {
                        if (Cancel)
                        {
                            return;
                        }
                        if (x.Root == Registry.CurrentUser)
                        {
                            WriteRegKeyToCurrentUser(x, x.BoosterValue);
                        }
                        else
                        {
                            WriteRegKey(x, x.BoosterValue);
                        }
                        // A null CurrentValue makes ToString throw; the catch logs it, and the
                        // entry is not counted.
                        boostCount += x.CurrentValue.ToString() == x.BoosterValue.ToString() ? 1 : 0;
                    }
                    catch (Exception e)
                    {
                        this.LogError("Boost  exception = " + e.Message, "Boost");
                    }
                });
                // An item whose entries all failed or were skipped by Cancel reports false,
                // because boostCount stays below the entry count.
                var result = boostCount == data[i].Count;
                resultList.Add(i, result);
            });
            _boostCache = new List<string>(boostItems ?? new List<string>());
            return resultList;
        }

        /// <summary>
        /// Mirror of Boost using DefaultValue, but it ignores Cancel, and for non-user roots it
        /// writes only when the key already exists.
        /// </summary>
        public virtual Dictionary<string, bool> Restore(List<string> restoreItems)
        {
            var resultList = new Dictionary<string, bool>();

            restoreItems?.ForEach(i =>
            {
                var boostCount = 0;
                data[i]?.ForEach(x =>
                {
                    try
                    {
                        if (x.Root == Registry.CurrentUser)
                        {
                            WriteRegKeyToCurrentUser(x, x.DefaultValue);
                        }
                        else
                        {
                            // Unlike WriteRegKey, a missing key is not created; OpenSubKey gives
                            // null and the write is skipped.
                            x.Root.OpenSubKey(x.Path, true)?.SetValue(x.Key, x.DefaultValue);
                        }
                        boostCount += x.CurrentValue.ToString() == x.DefaultValue.ToString() ? 1 : 0;
                    }
                    catch (Exception e)
                    {
                        this.LogError("Restore exception = " + e.Message, "Restore");
                    }
                });
                var result = boostCount == data[i].Count;
                resultList.Add(i, result);
            });
            return resultList;
        }

        /// <summary>
        /// Writes one value under the entry's own root, creating the key path first if it is
        /// absent. Errors are logged and not rethrown, so callers detect a failure only by reading
        /// the value back.
        /// </summary>
        public static void WriteRegKey(TweaksRegistry x, object data)
        {
            try
            {
                var regKey = x.Root.OpenSubKey(x.Path, true);
                if (regKey == null)
                {
                    // CreateSubKey's result is discarded and the key is reopened writable to
                    // obtain the handle used below.
                    x.Root.CreateSubKey(x.Path);
                    regKey = x.Root.OpenSubKey(x.Path, true);
                    OMENEventSource.Log.Info($"Tweaks find system has no registy path: {x.Root}/{x.Path}, create it by optimizer");
                }
                regKey?.SetValue(x.Key, data);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"WriteRegKey exception {ex}");
            }
        }
        /// <summary>
        /// Writes to each logged-on user's hive. Registry.SetValue creates a missing key, and one
        /// user's failure is logged without stopping the others.
        /// </summary>
        public static void WriteRegKeyToCurrentUser(TweaksRegistry obj, object data)
        {
            WindowsIdentityHelper.GetLoggedOnUsers().ForEach(user => {
                try
                {
                    // Builds the path from the user's Owner.Value under HKEY_USERS plus the entry
                    // path.
                    var regKey = $"{"HKEY_USERS"}\\{user.Owner.Value}\\{obj.Path}";
                    Registry.SetValue(regKey, obj.Key, data);
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error($"WriteRegKeyToCurrentUser exception: {ex.Message}");
                }
            });
        }
    }
}
