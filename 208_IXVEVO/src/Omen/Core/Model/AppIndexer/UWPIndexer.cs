using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace IXVEVO.Omen.Core.Model.AppIndexer
{
    /// <summary>
    /// Indexes Microsoft Store (UWP) apps: the start-menu apps PowerShell lists (name and app id) are
    /// joined with their installed package (install folder, logo and date) by package family name.
    /// </summary>
    public class UWPIndexer : IGamesIndexer<AppInfo>
    {
        private const int POWERSHELL_TIMEOUT_MS = 60000;

        public string InstallPath => string.Empty;

        public bool IsPlatformInstalled() => true;

        public IList<AppInfo> GetInstalledGames()
        {
            var games = new List<AppInfo>();
            Dictionary<string, PackageData> packages = GetPackages().GroupBy(p => p.PackageId).ToDictionary(g => g.Key, g => g.First());

            foreach (PowerShellData app in GetStartApps())
            {
                string familyName = app.ExecutableId.Split('!')[0];
                if (!app.ExecutableId.Contains('!') || !packages.TryGetValue(familyName, out PackageData package))
                {
                    continue;
                }

                games.Add(new AppInfo
                {
                    Id = app.ExecutableId,
                    FriendlyName = app.FriendlyName,
                    InstallationPath = package.InstallLocation,
                    IconPath = package.IconFullPath,
                    IconLastModified = package.InstallDate.Ticks,
                    LaunchString = app.ExecutableId,
                    AppType = NodeType.uwp,
                    Source = Platform.uwp
                });
            }

            return games;
        }

        private IEnumerable<PowerShellData> GetStartApps()
        {
            return RunPowerShell("Get-StartApps | Select-Object Name, AppID")
                .Select(item => new PowerShellData((string)item["Name"], (string)item["AppID"]))
                .Where(app => !string.IsNullOrEmpty(app.FriendlyName) && !string.IsNullOrEmpty(app.ExecutableId));
        }

        private IEnumerable<PackageData> GetPackages()
        {
            var packages = new List<PackageData>();
            foreach (JToken item in RunPowerShell("Get-AppxPackage | Where-Object { -not $_.IsFramework } | Select-Object PackageFamilyName, InstallLocation, @{n='InstallDate';e={(Get-Item $_.InstallLocation).CreationTimeUtc.ToString('o')}}"))
            {
                string installLocation = (string)item["InstallLocation"];
                if (string.IsNullOrEmpty(installLocation))
                {
                    continue;
                }

                DateTime.TryParse((string)item["InstallDate"], out DateTime installDate);
                packages.Add(new PackageData((string)item["PackageFamilyName"], Path.Combine(installLocation, "AppxManifest.xml"), installLocation, installDate));
            }

            return packages;
        }

        /// <summary>
        /// Runs one command with its output as JSON; any failure or a timeout gives no items.
        /// </summary>
        private static IEnumerable<JToken> RunPowerShell(string command)
        {
            try
            {
                var startInfo = new ProcessStartInfo("powershell.exe", $"-NoProfile -NonInteractive -Command \"{command.Replace("\"", "\\\"")} | ConvertTo-Json -Compress\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                };
                using Process process = Process.Start(startInfo);
                var output = process.StandardOutput.ReadToEndAsync();
                if (!process.WaitForExit(POWERSHELL_TIMEOUT_MS) || string.IsNullOrWhiteSpace(output.Result))
                {
                    return Enumerable.Empty<JToken>();
                }

                JToken result = JToken.Parse(output.Result);
                return result is JArray array ? array : new[] { result };
            }
            catch (Exception ex)
            {
                AppsIndexer.Log_Error($"{nameof(UWPIndexer)}: PowerShell query failed: {ex.Message}");
                return Enumerable.Empty<JToken>();
            }
        }
    }
}
