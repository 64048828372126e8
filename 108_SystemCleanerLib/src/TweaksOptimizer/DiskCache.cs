/*
 * Defines a tweak group as a fixed table mapping each tweak name to registry entries with a hive,
 * path, value name, BoosterValue and DefaultValue. The current settings are the default table. The
 * constructor stores it in data and sets the display name.
 */
using IXVEVO.Omen.Core.Model.DataStructure;
using Microsoft.Win32;
using System;
using System.Collections.Generic;

namespace SystemCleanerLib.TweaksOptimizer
{
    public class DiskCache : TweaksObject
    {
        public DiskCache() : base()
        {
            this.data = GetCurrentSettings();
            this.DisplayName = "DiskCache";
        }

        public override Dictionary<string, List<TweaksRegistry>> GetCurrentSettings()
        {
            return GetDefaultSettings();
        }

        public override Dictionary<string, List<TweaksRegistry>> GetDefaultSettings()
        {
            // The WaitToKillAppTimeout tweak holds three Control Panel\Desktop values:
            // WaitToKillAppTimeout, HungAppTimeout and AutoEndTasks. So one tweak name maps to
            // several registry writes.
            var dict = new Dictionary<string, List<TweaksRegistry>>
            {
                {
                    "WaitToKillAppTimeout",
                    new List<TweaksRegistry>
                    {
                        new TweaksRegistry
                            { Root = Registry.CurrentUser, Path = @"Control Panel\Desktop\", Key = "WaitToKillAppTimeout", BoosterValue = "10000", DefaultValue = "20000" },
                        new TweaksRegistry
                            { Root = Registry.CurrentUser, Path = @"Control Panel\Desktop\", Key = "HungAppTimeout", BoosterValue = "3000", DefaultValue = "5000" },
                        new TweaksRegistry
                            { Root = Registry.CurrentUser, Path = @"Control Panel\Desktop\", Key = "AutoEndTasks", BoosterValue = "1", DefaultValue = "" }
                    }
                },
                {
                    "Win32PrioritySeparation",
                    new List<TweaksRegistry>
                    {
                        new TweaksRegistry
                            {
                                // This entry is under HKEY_LOCAL_MACHINE and carries int values,
                                // not the string values used by the Control Panel entries.
                                Root = Registry.LocalMachine, Path = @"SYSTEM\CurrentControlSet\Control\PriorityControl\",
                                Key = "Win32PrioritySeparation", BoosterValue = 38, DefaultValue = 2
                            }
                    }
                },
                {
                    "IoPageLockLimit",
                    new List<TweaksRegistry>
                    {
                        new TweaksRegistry
                        {
                            // This also targets HKEY_LOCAL_MACHINE, with ints 1 and 0.
                            Root = Registry.LocalMachine, Path = @"SYSTEM\CurrentControlSet\Control\Session Manager\Memory Management\", Key = "IoPageLockLimit",
                            BoosterValue = 1, DefaultValue = 0
                        }
                    }
                }
            };
            // The table is rebuilt on every call.
            return dict;
        }
    }
}
