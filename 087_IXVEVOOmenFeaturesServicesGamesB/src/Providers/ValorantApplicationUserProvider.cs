/*
 * Finds the active user ID for one app by reading the LastKnownUser key in the UserInfo section of
 * an INI file. GetActiveUserIdAsync builds the file path from the app's launcher, and
 * GetLastKnownUserFromIniTask opens and parses the file on the thread pool. A missing file, a
 * missing key or a cancelled read yields an empty string.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using Microsoft.Extensions.Configuration.Ini;
using System;
using System.IO;
using System.IO.Abstractions;
using System.Threading;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Games.Background.Providers
{
    /// <summary>
    /// <see cref="IApplicationUserProvider"/> for Valorant.
    /// </summary>
    public class ValorantApplicationUserProvider : IApplicationUserProvider
    {
        internal const string UserInfoSection = "UserInfo";

        internal const string LastKnownUserKey = "LastKnownUser";

        internal const string RiotLocalMachineIniSuffix = @"Saved\Config\Windows\RiotLocalMachine.ini";

        internal const string ShooterGameFolder = "ShooterGame";
        internal const string ValorantFolder = "VALORANT";

        private IFileSystem FileSystem { get; }

        private IniConfigurationProvider IniConfigProvider { get; }

        public ValorantApplicationUserProvider(IFileSystem fileSystem)
        {
            FileSystem = fileSystem;

            // One INI provider is kept per instance and reloaded on each lookup;
            // AppConfigsProvider creates a new instance per call.
            IniConfigProvider = new IniConfigurationProvider(new IniConfigurationSource());
        }

        public async Task<string> GetActiveUserIdAsync(App app, CancellationToken cancellationToken = default)
        {
            
            try
            {
                string systemLocalAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                // For the OmenGames launcher the file sits in ShooterGameFolder under the app's
                // install path; for any other launcher it sits in ValorantFolder under the current
                // user's local application data. RiotLocalMachineIniSuffix is appended below.
                var userLocalAppDataPath = app.Launcher == Core.Model.AppIndexer.Models.Platform.OmenGames ? Path.Combine(app.AppInstallPath, ShooterGameFolder) : Path.Combine(systemLocalAppDataPath, ValorantFolder);
                var riotLocalMachineIniPath = Path.Combine(userLocalAppDataPath, RiotLocalMachineIniSuffix);
                return await GetLastKnownUserFromIniTask(riotLocalMachineIniPath, cancellationToken);
            }
            catch (OperationCanceledException ex) when (ex.CancellationToken == cancellationToken)
            {
                this.LogInfo("Cancelled getting Valorant user ID");

                return string.Empty;
            }
        }

        private async Task<string> GetLastKnownUserFromIniTask(string riotLocalMachineIniPath, CancellationToken cancellationToken)
        {
            try
            {
                return await Task.Run(() =>
                {
                    // FileMode.Open throws if the file is missing, and the catch below turns that
                    // into an empty string.
                    using (Stream fileStream = FileSystem.FileStream.New(riotLocalMachineIniPath, FileMode.Open))
                    {
                        IniConfigProvider.Load(fileStream);

                        // The INI provider flattens sections into keys joined with a colon, so the
                        // UserInfo section's LastKnownUser entry is looked up as
                        // 'UserInfo:LastKnownUser'.
                        if (IniConfigProvider.TryGet($"{UserInfoSection}:{LastKnownUserKey}", out string lastKnownUser))
                        {
                            return lastKnownUser;
                        }

                        return string.Empty;
                    }
                }, cancellationToken);
            }
            catch (Exception ex)
            {
                // This catch also receives cancellation from Task.Run, so a cancelled lookup is
                // logged as an error and returns an empty string here.
                this.LogError($"Failed to retrieve {LastKnownUserKey} load RiotLocalMachine.ini: {ex}");

                return string.Empty;
            }
        }
    }
}
