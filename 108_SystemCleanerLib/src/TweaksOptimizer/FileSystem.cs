/*
 * Defines the file-system tweak group as a fixed table mapping each tweak name to registry entries
 * with a hive, path, value name, BoosterValue and DefaultValue. The current settings are the
 * default table. The constructor stores it in data and sets the display name.
 */
using IXVEVO.Omen.Core.Model.DataStructure;
using Microsoft.Win32;
using System;
using System.Collections.Generic;

namespace SystemCleanerLib.TweaksOptimizer
{
    public class FileSystem : TweaksObject
    {
        public FileSystem(): base()
        {
            this.data = GetCurrentSettings();
            this.DisplayName = "FileSystem";
        }

        public override Dictionary<string, List<TweaksRegistry>> GetCurrentSettings()
        {
            return GetDefaultSettings();
        }

        public override Dictionary<string, List<TweaksRegistry>> GetDefaultSettings()
        {
            // The dictionary key need not equal the registry value name. The MaxCachedIcons tweak
            // writes "Max Cached Icons", with spaces, and only under the WOW6432Node path, as
            // strings. The Policies\Explorer entries are under HKEY_CURRENT_USER and carry ints.
            var dict = new Dictionary<string, List<TweaksRegistry>>
            {
                {
                    "NoDriveTypeAutoRun",
                    new List<TweaksRegistry>
                    {
                        new TweaksRegistry
                            { Root = Registry.CurrentUser, Path = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\Explorer\", Key = "NoDriveTypeAutoRun", BoosterValue = 221, DefaultValue = 91 }
                    }
                },
                {
                    "NoLowDiskSpaceChecks",
                    new List<TweaksRegistry>
                    {
                        new TweaksRegistry
                            { Root = Registry.CurrentUser, Path = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\Explorer\", Key = "NoLowDiskSpaceChecks", BoosterValue = 1, DefaultValue = 0 }
                    }
                }, {
                    "MaxCachedIcons",
                    new List<TweaksRegistry>
                    {
                        new TweaksRegistry
                            { Root = Registry.LocalMachine, Path = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Explorer\", Key = "Max Cached Icons", BoosterValue = "4000", DefaultValue = "500" }
                    }
                },{
                    "NtfsDisable8dot3NameCreation",
                    new List<TweaksRegistry>
                    {
                        new TweaksRegistry
                            {
                                // This entry is under HKEY_LOCAL_MACHINE with int values 1 and 0,
                                // like the other Control and Session Manager entries below.
                                Root = Registry.LocalMachine, Path = @"SYSTEM\CurrentControlSet\Control\FileSystem\",
                                Key = "NtfsDisable8dot3NameCreation", BoosterValue = 1, DefaultValue = 0
                            }
                    }
                },
                {
                    "DisablePagingExecutive",
                    new List<TweaksRegistry>
                    {
                        new TweaksRegistry
                            { Root = Registry.LocalMachine, Path = @"SYSTEM\CurrentControlSet\Control\Session Manager\Memory Management\", Key = "DisablePagingExecutive", BoosterValue = 1, DefaultValue = 0 }
                    }
                },
                {
                    "AutoChkTimeout",
                    new List<TweaksRegistry>
                    {
                        new TweaksRegistry
                        {
                            // AutoChkTimeout carries ints: 5 as the booster value and 30 as the
                            // default.
                            Root = Registry.LocalMachine, Path = @"SYSTEM\CurrentControlSet\Control\Session Manager\", Key = "AutoChkTimeout",
                            BoosterValue = 5, DefaultValue = 30
                        }
                    }
                }
            };
            // A fresh dictionary is returned on each call.
            return dict;
        }
    }
}
