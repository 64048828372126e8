/*
 * Defines the desktop and menu tweak group as a fixed table that maps each tweak name to one or
 * more registry entries. Each entry gives a root hive, a path, a value name, a BoosterValue and a
 * DefaultValue. The current settings are the same table as the defaults. The constructor stores
 * that table in data and sets the display name.
 */
using IXVEVO.Omen.Core.Model.DataStructure;
using Microsoft.Win32;
using System.Collections.Generic;

namespace SystemCleanerLib.TweaksOptimizer
{
    public class DesktopMenu : TweaksObject
    {
        public DesktopMenu() : base()
        {
            // GetCurrentSettings is an override, so calling it here runs this class's version and
            // builds a fresh default table.
            this.data = GetCurrentSettings();
            this.DisplayName = "DesktopMenu";
        }

        public override Dictionary<string, List<TweaksRegistry>> GetCurrentSettings()
        {
            return GetDefaultSettings();
        }

        public override Dictionary<string, List<TweaksRegistry>> GetDefaultSettings()
        {
            // Value types differ by entry: the Control Panel entries carry strings, and the
            // Explorer and Winlogon entries carry ints, as written.
            var dict = new Dictionary<string, List<TweaksRegistry>>
            {
                {
                    "ForegroundLockTimeout",
                    new List<TweaksRegistry>
                    {
                        new TweaksRegistry
                            { Root = Registry.CurrentUser, Path = @"Control Panel\Desktop\", Key = "ForegroundLockTimeout", BoosterValue = "150000", DefaultValue = "200000" }
                    }
                },
                {
                    "MenuShowDelay",
                    new List<TweaksRegistry>
                    {
                        new TweaksRegistry
                            { Root = Registry.CurrentUser, Path = @"Control Panel\Desktop\", Key = "MenuShowDelay", BoosterValue = "0", DefaultValue = "" }
                    }
                },
                {
                    "MinAnimate",
                    new List<TweaksRegistry>
                    {
                        new TweaksRegistry
                            { Root = Registry.CurrentUser, Path = @"Control Panel\Desktop\WindowMetrics\", Key = "MinAnimate", BoosterValue = "0", DefaultValue = "1" }
                    }
                },
                {
                    "ListviewAlphaSelect",
                    new List<TweaksRegistry>
                    {
                        new TweaksRegistry
                            { Root = Registry.CurrentUser, Path = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Advanced\", Key = "ListviewAlphaSelect", BoosterValue = 0, DefaultValue = 1 }
                    }
                },
                {
                    "TaskbarAnimations",
                    new List<TweaksRegistry>
                    {
                        new TweaksRegistry
                            { Root = Registry.CurrentUser, Path = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Advanced\", Key = "TaskbarAnimations", BoosterValue = 0, DefaultValue = 1 }
                    }
                },
                {
                    "AutoRestartShell",
                    new List<TweaksRegistry>
                    {
                        new TweaksRegistry
                            { Root = Registry.LocalMachine, Path = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon\", Key = "AutoRestartShell", BoosterValue = 1, DefaultValue = 0 },
                        new TweaksRegistry
                            { Root = Registry.LocalMachine, Path = @"SOFTWARE\WOW6432Node\Microsoft\Windows NT\CurrentVersion\Winlogon\", Key = "AutoRestartShell", BoosterValue = 1, DefaultValue = 0 }
                    }
                }
            };
            // A new dictionary is built on each call, so callers can change the result without
            // touching later results.
            return dict;
        }
    }
}
