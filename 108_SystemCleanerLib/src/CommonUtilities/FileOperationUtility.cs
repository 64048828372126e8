using IXVEVO.Omen.Core.Common.Utilities;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SystemCleanerLib.CommonUtilities
{
    public static class FileOperationUtility
    {
        public const string appRegPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        public const string appRegPath32 = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

        /// <summary>
        /// Scan results are kept as one text file of paths per cache type, in a folder per
        /// category, where the files window reads them.
        /// </summary>
        public static readonly string ResultFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "IXVEVO", "SystemOptimizerResult");

        /// <summary>
        /// Looks for an uninstall entry whose display name contains Info.DisplayName and whose
        /// publisher contains Info.Publisher, in the machine (64 and 32 bit) and user lists.
        /// </summary>
        public static bool CheckAppInstalled(AppInfo info)
        {
            return CheckAppInstalled(info, true);
        }

        public static bool CheckAppInstalled_MatchDisplayName(AppInfo info)
        {
            return CheckAppInstalled(info, false);
        }

        public static bool FindAppInRegPath_MatchDisplayName(RegistryKey uninstallKey, AppInfo info)
        {
            return FindAppInRegPath(uninstallKey, info, false);
        }

        /// <summary>
        /// Deletes the files under the folder that were last accessed more than a day ago, then
        /// the subfolders left empty; the folder itself only when deleteSelf is set.
        /// </summary>
        public static void EmptyDirectoryByAccessDate(DirectoryInfo directory, bool deleteSelf)
        {
            DateTime limit = DateTime.Now.AddDays(-1);
            try
            {
                foreach (var file in directory.EnumerateFiles())
                {
                    try
                    {
                        if (file.LastAccessTime < limit)
                            file.Delete();
                    }
                    catch (Exception ex)
                    {
                        OMENEventSource.Log.Error("EmptyDirectoryByAccessDate " + file.FullName + " : " + ex.Message);
                    }
                }
                foreach (var sub in directory.EnumerateDirectories())
                {
                    EmptyDirectoryByAccessDate(sub, true);
                }
                if (deleteSelf && !directory.EnumerateFileSystemInfos().Any())
                    directory.Delete();
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("EmptyDirectoryByAccessDate " + directory.FullName + " : " + ex.Message);
            }
        }

        /// <summary>
        /// Writes the item's found files, one path a line, to [category]\[cache type].txt; with a
        /// sub category only that cache type's file is written.
        /// </summary>
        public static void SaveResultByCategory(CleanObject obj, string subCategory = null)
        {
            try
            {
                string folder = Path.Combine(ResultFolder, obj.Info.CategoryName);
                Directory.CreateDirectory(folder);
                if (subCategory == null)
                {
                    foreach (var file in Directory.GetFiles(folder, "*.txt"))
                        File.Delete(file);
                }
                foreach (var group in obj.CleanFiles.GroupBy(x => x.FileCatagory))
                {
                    if (subCategory != null && group.Key != subCategory)
                        continue;
                    File.WriteAllLines(Path.Combine(folder, group.Key + ".txt"), group.Select(x => x.FileFullName));
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("SaveResultByCategory " + obj.Info.CategoryName + " : " + ex.Message);
            }
        }

        public static void CleanSubCategoryResult(CleanObject obj, string subCategory)
        {
            try
            {
                string file = Path.Combine(ResultFolder, obj.Info.CategoryName, subCategory + ".txt");
                if (File.Exists(file))
                    File.Delete(file);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("CleanSubCategoryResult " + obj.Info.CategoryName + " : " + ex.Message);
            }
        }

        private static bool CheckAppInstalled(AppInfo info, bool matchPublisher)
        {
            var places = new List<Tuple<RegistryKey, string>>
            {
                Tuple.Create(Registry.LocalMachine, appRegPath),
                Tuple.Create(Registry.LocalMachine, appRegPath32),
                Tuple.Create(Registry.CurrentUser, appRegPath),
            };
            foreach (var place in places)
            {
                try
                {
                    using (var key = place.Item1.OpenSubKey(place.Item2))
                    {
                        if (key != null && FindAppInRegPath(key, info, matchPublisher))
                            return info.IsInstall = true;
                    }
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("CheckAppInstalled " + info.DisplayName + " : " + ex.Message);
                }
            }
            return info.IsInstall = false;
        }

        private static bool FindAppInRegPath(RegistryKey uninstallKey, AppInfo info, bool matchPublisher)
        {
            if (uninstallKey == null || string.IsNullOrEmpty(info.DisplayName))
                return false;
            foreach (var name in uninstallKey.GetSubKeyNames())
            {
                using (var app = uninstallKey.OpenSubKey(name))
                {
                    string displayName = app?.GetValue("DisplayName")?.ToString();
                    if (displayName == null || displayName.IndexOf(info.DisplayName, StringComparison.OrdinalIgnoreCase) < 0)
                        continue;
                    string publisher = app.GetValue("Publisher")?.ToString() ?? string.Empty;
                    if (matchPublisher && !string.IsNullOrEmpty(info.Publisher) && publisher.IndexOf(info.Publisher, StringComparison.OrdinalIgnoreCase) < 0)
                        continue;

                    info.InstallLocation = app.GetValue("InstallLocation")?.ToString();
                    info.DisplayIcon = CleanIconPath(app.GetValue("DisplayIcon")?.ToString());
                    info.RegkeyPath = app.Name;
                    return true;
                }
            }
            return false;
        }

        // "C:\x\app.exe",0 -> C:\x\app.exe
        private static string CleanIconPath(string icon)
        {
            if (string.IsNullOrEmpty(icon))
                return icon;
            int comma = icon.LastIndexOf(',');
            if (comma > 0 && int.TryParse(icon.Substring(comma + 1), out _))
                icon = icon.Substring(0, comma);
            return icon.Trim().Trim('"');
        }
    }
}
