/*
 * Saves a list of OptionalService objects as JSON in a per-user local application data folder and
 * reads it back. All file access goes through the injected IFileSystem, so tests can substitute
 * the file system. The file name carries the current UI culture name and the executing assembly
 * version, so a change in either makes reads look at a different file. Both methods catch
 * exceptions, log them, and report failure through their return value.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Reflection;
using System.Threading;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Core.Common.CloudService;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    public class HomeServicesCache
    {
        #region Private Fields

        private readonly IFileSystem _fileSystem;
        private static readonly string _homeServicesCacheDirectory = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "HPOmenServices",
            "HomeServicesCache");

        #endregion Private Fields

        #region Public Fields

        public static string FilePath { get; } = string.Format(
            "{0}\\cache_{1}_{2}",
            _homeServicesCacheDirectory,
            Thread.CurrentThread.CurrentUICulture.Name,
            Assembly.GetExecutingAssembly().GetName().Version);
        #endregion Public Fields

        #region Public Methods

        public HomeServicesCache(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        public bool CacheResponse(List<OptionalService> optionalServices)
        {
            try
            {
                // A null or empty list returns false and leaves any existing cache untouched, so
                // an empty response never erases an earlier cache.
                if (optionalServices == null || optionalServices.Count == 0)
                {
                    return false;
                }

                string serializedResponse = JsonConvert.SerializeObject(optionalServices);
                if (_fileSystem.Directory.Exists(_homeServicesCacheDirectory))
                {
                    // The recursive delete removes every earlier file in the folder, including
                    // caches for other cultures or versions, before the new file is written.
                    _fileSystem.Directory.Delete(_homeServicesCacheDirectory, true);
                }

                // The directory must be recreated after the delete, or WriteAllText would fail for
                // lack of a parent folder.
                _fileSystem.Directory.CreateDirectory(_homeServicesCacheDirectory);
                _fileSystem.File.WriteAllText(FilePath, serializedResponse);

                return true;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"{nameof(HomeServicesCache)} {nameof(CacheResponse)}() Exception: {ex.Message}");
                return false;
            }
        }

        public List<OptionalService> LoadCachedResponseIfAvailable()
        {
            try
            {
                // A missing file, like any read or parse exception below, yields an empty list
                // rather than an exception.
                if (!_fileSystem.File.Exists(FilePath))
                {
                    return new List<OptionalService>();
                }

                string cheResponse = _fileSystem.File.ReadAllText(FilePath);
                var response = JsonConvert.DeserializeObject<List<OptionalService>>(cheResponse);

                return response;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"{nameof(HomeServicesCache)} {nameof(LoadCachedResponseIfAvailable)}() Exception: {ex.Message}");
                return new List<OptionalService>();
            }
        }
        #endregion Public Methods
    }
}
