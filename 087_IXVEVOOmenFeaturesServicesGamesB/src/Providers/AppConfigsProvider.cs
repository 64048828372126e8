/*
 * Resolves and reads an app's configuration files. GetAppConfigsAsync chooses the app's config
 * file infos and looks up three placeholder values once: the platform install path, the platform
 * user and the application user. It then reads every file info concurrently through
 * ReadConfigFileAsync. That method tries the launcher's path templates in order, using
 * GetMatchingPaths to expand each template and walk the file system one path segment at a time. A
 * template counts only when exactly one non-blank file matches, and other outcomes become recorded
 * errors, while cancellation of the caller's token propagates.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.AppIndexer;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Features.Services.Games.Background.Providers.Collections;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Games.Background.Providers
{
    /// <summary>
    /// Provides the contents of game configuration files, given an <see cref="App"/>.
    /// </summary>
    public class AppConfigsProvider : IAppConfigsProvider
    {
        /// <summary>
        /// Compared against App.MetadataId in GetApplicationUserProvider; only an app with this
        /// metadata ID gets an application user provider, so only its templates can have
        /// %ApplicationUser% filled in.
        /// </summary>
        internal const string VALORANT_METADATA_ID = "1a267c6d-6752-4cd3-b790-34179f636c71";

        private readonly IFileSystem _fileSystem;
        private readonly IGameIndexerCollection _gamesIndexerCollection;
        private readonly IPlatformUserProviderCollection _platformUserProviderCollection;

        /// <summary>
        /// '%ApplicationInstallPath%'
        /// </summary>
        public static string AppInstallPathPlaceholder => "%ApplicationInstallPath%";

        /// <summary>
        /// '%PlatformInstallPath%'
        /// </summary>
        public static string PlatformInstallPathPlaceholder => "%PlatformInstallPath%";

        /// <summary>
        /// '%PlatformUser%'
        /// </summary>
        public static string PlatformUserPlaceholder => "%PlatformUser%";

        /// <summary>
        /// '%ApplicationUser%'
        /// </summary>
        public static string ApplicationUserPlaceholder => "%ApplicationUser%";

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="fileSystem"><see cref="IFileSystem"/> singleton.</param>
        /// <param name="gamesIndexerCollection"><see cref="IGameIndexerCollection"/> singleton.</param>
        /// <param name="platformUserProviderCollection"><see cref="IPlatformUserProviderCollection"/> singleton.</param>
        public AppConfigsProvider(
            IFileSystem fileSystem,
            IGameIndexerCollection gamesIndexerCollection,
            IPlatformUserProviderCollection platformUserProviderCollection)
        {
            _fileSystem = fileSystem;
            _gamesIndexerCollection = gamesIndexerCollection;
            _platformUserProviderCollection = platformUserProviderCollection;
        }

        /// <summary>
        /// Gets the contents of each configuration files for the specified <see cref="App"/>.
        /// </summary>
        /// <param name="app">The <see cref="App"/>.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The configuration files' contents and paths.</returns>
        public async Task<IReadOnlyList<AppConfigFileReadResult>> GetAppConfigsAsync(App app, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            this.LogInfo($"Attempting to provide configuration file contents for app {app.ID} ('{app.FriendlyName}')");

            // V2 file infos take precedence over the older list when present; with neither, the
            // empty array leads to the early return below rather than a null reference.
            IReadOnlyList<AppConfigFileInfo> appConfigFileInfos = app.GameData?.AppConfigFileInfosV2 ??
                app.GameData?.AppConfigFileInfos ??
                Array.Empty<AppConfigFileInfo>();

            if (appConfigFileInfos.Count == 0)
            {
                this.LogInfo($"No configuration file info for app {app.ID} ('{app.FriendlyName}')");

                return Array.Empty<AppConfigFileReadResult>();
            }

            // Each of the three lookups below fails on its own: the exception is logged, the value
            // stays null, and reading still goes ahead, since templates that do not use that
            // placeholder can still resolve.
            string platformInstallPath = null;
            try
            {
                platformInstallPath = _gamesIndexerCollection.GetIndexerForPlatform(app.Launcher).InstallPath;
            }
            catch (Exception ex)
            {
                this.LogWarn($"Could not determine install path for platform '{app.Launcher}': {ex}");
            }

            string platformUserId = null;
            try
            {
                platformUserId = await _platformUserProviderCollection
                    .GetPlatformUserProvider(app.Launcher)
                    .GetActiveUserIdAsync();
            }
            catch (Exception ex)
            {
                this.LogWarn($"Could not determine user for platform '{app.Launcher}': {ex}");
            }

            string appUserId = null;
            try
            {
                // Null for every app except the one matched by VALORANT_METADATA_ID, and then
                // appUserId stays null without any call.
                var applicationUserProvider = GetApplicationUserProvider(app);
                appUserId = applicationUserProvider == null
                    ? null
                    : await applicationUserProvider
                        .GetActiveUserIdAsync(app, cancellationToken)
                        .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                this.LogWarn($"Could not determine user for application '{app.MetadataId}' ('{app.FriendlyName}'): {ex}");
            }

            var templatePlaceholderLogString = string.Join(
                Environment.NewLine,
                $"Config file path template placeholder values for app {app.ID} ('{app.FriendlyName}') on platform '{app.Launcher}':",
                $"\t{AppInstallPathPlaceholder}: '{app.AppInstallPath}'",
                $"\t{PlatformInstallPathPlaceholder}: '{platformInstallPath}'",
                $"\t{PlatformUserPlaceholder}: '{platformUserId}'",
                $"\t{ApplicationUserPlaceholder}: '{appUserId}'");

            this.LogInfo(templatePlaceholderLogString);

            // All file infos are read concurrently, and Task.WhenAll keeps results in the order of
            // appConfigFileInfos, so result i belongs to file info i. If any read rethrows
            // cancellation, the awaited WhenAll throws and no partial list is returned.
            var appConfigReadResults = await Task
                .WhenAll(appConfigFileInfos
                    .Select((appConfigFileInfo, index) =>
                        ReadConfigFileAsync(app, appConfigFileInfo, platformInstallPath, platformUserId, appUserId, cancellationToken)))
                .ConfigureAwait(false);

            return appConfigReadResults.ToList();
        }

        /// <summary>
        /// Reads the contents of one configuration file for the specified <see cref="App"/>.
        /// </summary>
        /// <param name="app">The <see cref="App"/>.</param>
        /// <param name="appConfigFileInfo">Config file info.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The configuration files' contents and paths.</returns>
        private async Task<AppConfigFileReadResult> ReadConfigFileAsync(
            App app,
            AppConfigFileInfo appConfigFileInfo,
            string platformInstallPath,
            string platformUserId,
            string applicationUserId,
            CancellationToken cancellationToken)
        {
            // Only the templates for the app's launcher are tried; with none, the loop is skipped
            // and a result with an empty error list is returned.
            IReadOnlyList<string> pathTemplates = appConfigFileInfo.GetPathTemplatesForPlatform(app.Launcher);
            string[] paths = null;
            var errors = new List<AppConfigFileReadError>();

            // Templates act as fallbacks in order: the first that resolves to exactly one
            // non-blank file returns at once, and earlier failures are only kept in errors, which
            // are returned together if none succeeds.
            foreach (var pathTemplate in pathTemplates)
            {
                try
                {
                    paths = GetMatchingPaths(
                        pathTemplate,
                        app,
                        platformInstallPath,
                        platformUserId,
                        applicationUserId);

                    // Zero matches and multiple matches are both failures, so a wildcard template
                    // that hits several files does not pick one of them.
                    if (paths.Length == 0)
                    {
                        this.LogWarn($"No app configuration file found for path template '{pathTemplate}', platform '{app.Launcher}'");

                        errors.Add(
                            new AppConfigFileReadError(
                                pathTemplate,
                                paths,
                                AppConfigFileError.NoFilesMatchPathTemplate));
                        
                        continue;
                    }

                    if (paths.Length > 1)
                    {
                        this.LogWarn($"Multiple app configuration files match path template '{pathTemplate}' for platform '{app.Launcher}': {string.Join(",", paths)}");

                        errors.Add(
                            new AppConfigFileReadError(
                                pathTemplate,
                                paths,
                                AppConfigFileError.MultipleFilesMatchPathTemplate));
                        
                        continue;
                    }

                    string path = paths[0];

                    this.LogInfo($"App configuration file with path template '{pathTemplate}' for platform '{app.Launcher}' found at absolute path '{path}'");

                    cancellationToken.ThrowIfCancellationRequested();

                    // The synchronous read runs on the thread pool; the token is checked just
                    // before it and is not passed to Task.Run, so a read already started is not
                    // interrupted.
                    var content = await Task.Run(() => _fileSystem.File.ReadAllText(path));

                    // A file that exists but holds only whitespace is reported as FileEmpty and
                    // the next template is tried.
                    if (string.IsNullOrWhiteSpace(content))
                    {
                        errors.Add(
                            new AppConfigFileReadError(
                                pathTemplate,
                                paths,
                                AppConfigFileError.FileEmpty));
                        
                        continue;
                    }

                    return new AppConfigFileReadResult(
                        new AppConfigFileReadSuccess(
                            pathTemplate,
                            content,
                            path));
                }
                catch (OperationCanceledException ex2) when (cancellationToken.IsCancellationRequested && ex2.CancellationToken == cancellationToken)
                {
                    // Only cancellation of the caller's own token escapes; an
                    // OperationCanceledException carrying another token falls to the general catch
                    // and is recorded as FileReadError.
                    throw;
                }
                catch (Exception ex)
                {
                    // Other failures, such as a directory in the template that cannot be
                    // enumerated or a file that cannot be read, are logged and recorded, and the
                    // loop moves on to the next template.
                    this.LogException(ex,$"Error locating or reading app configuration file with path template '{pathTemplate}'. Skipping...");

                    errors.Add(
                        new AppConfigFileReadError(
                            pathTemplate,
                            paths ?? Array.Empty<string>(),
                            AppConfigFileError.FileReadError,
                            ex));
                }
            }

            return new AppConfigFileReadResult(errors);
        }

        /// <summary>
        /// Performs placeholder replacement on the provided path template, and returns matching paths
        /// by walking the file system.
        /// </summary>
        /// <param name="app">The app for which to get the config file contents.</param>
        /// <param name="pathTemplate">Path template with possible placeholders.</param>
        /// <param name="platformInstallPath">Path to platform installation.</param>
        /// <param name="platformUserId">Active user ID for the platform.</param>
        /// <returns>The absolute paths.</returns>
        private string[] GetMatchingPaths(
            string pathTemplate,
            App app,
            string platformInstallPath,
            string platformUserId,
            string applicationUserId)
        {
            // Environment variables are expanded first, then the four placeholders. Where a
            // placeholder value is null, string.Replace removes the placeholder text, so that
            // segment of the path drops out.
            var absolutePathTemplate = (Environment.ExpandEnvironmentVariables(pathTemplate))
                .Replace(AppInstallPathPlaceholder, app.AppInstallPath)
                .Replace(PlatformInstallPathPlaceholder, platformInstallPath)
                .Replace(PlatformUserPlaceholder, platformUserId)
                .Replace(ApplicationUserPlaceholder, applicationUserId);

            // Empty entries are dropped, so doubled, leading or trailing separators are ignored.
            // For example 'C:\Games\*\cfg.ini' splits into 'C:', 'Games', '*' and 'cfg.ini': the
            // first part is the starting directory, the last is the file pattern, and the parts
            // between are directory patterns.
            var pathParts = absolutePathTemplate.Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);

            var directories = new[] { pathParts[0] };

            // Walk the subdirectories
            for (int i = 1; i < pathParts.Length - 1; ++i)
            {
                // Each middle part is a search pattern applied to every directory found so far, so
                // wildcards can fan out. In the example, 'C:\' yields 'Games', then 'C:\Games\'
                // yields each subdirectory matching '*'. The appended separator makes 'C:' search
                // the drive root rather than the drive's current directory.
                directories = (directories
                    .SelectMany(dir => _fileSystem.Directory.GetDirectories($"{dir}{Path.DirectorySeparatorChar}", pathParts[i])))
                    .ToArray();

                // Once no directory matches, later parts cannot match either, so the walk stops
                // and the file search below returns an empty array.
                if (directories.Length == 0) { break; }
            }

            // The last part is the file-name pattern, searched in each surviving directory;
            // several results are returned as they are and rejected by the caller.
            var files = directories
                .SelectMany(dir => _fileSystem.Directory.GetFiles($"{dir}{Path.DirectorySeparatorChar}", pathParts[pathParts.Length - 1]))
                .ToArray();

            return files;
        }

        private IApplicationUserProvider GetApplicationUserProvider(App app)
        {
            // Only the app matching this metadata ID gets a provider, built fresh on each call
            // with the shared file system.
            if (app.MetadataId == VALORANT_METADATA_ID)
            {
                return new ValorantApplicationUserProvider(_fileSystem);
            }

            return null;
        }
    }
}
