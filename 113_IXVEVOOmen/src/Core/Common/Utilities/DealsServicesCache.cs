using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Threading;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Core.Common.CloudService;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    /// <summary>
    /// Caches the last deals response per UI culture, and keeps the deals data config (which items
    /// were seen) in a file beside it. Caching a response adds an unchecked entry for every item
    /// that has none yet.
    /// </summary>
    public class DealsServicesCache
    {
        private readonly IFileSystem _fileSystem;
        private static readonly string _dealsCacheDirectory = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "HPOmenServices",
            "DealsServicesCache");

        public static string FilePath { get; } = Path.Combine(
            _dealsCacheDirectory,
            $"cache_{Thread.CurrentThread.CurrentUICulture.Name}");

        public static string DataConfigFilePath { get; } = Path.Combine(_dealsCacheDirectory, "dataconfig");

        public DealsServicesCache(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        public bool CacheResponse(DealsResponse dealsResponse)
        {
            try
            {
                if (dealsResponse == null)
                {
                    return false;
                }

                _fileSystem.Directory.CreateDirectory(_dealsCacheDirectory);
                _fileSystem.File.WriteAllText(FilePath, JsonConvert.SerializeObject(dealsResponse));

                DealsResponseDataConfig config = LoadDealsDataConfig(_fileSystem);
                AddItemConfigs(config, dealsResponse.DealsCategoryList);
                return SaveDealsDataConfig(_fileSystem, config);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"{nameof(DealsServicesCache)} {nameof(CacheResponse)}() Exception: {ex.Message}");
                return false;
            }
        }

        public DealsResponse LoadCachedResponseIfAvailable()
        {
            try
            {
                if (!_fileSystem.File.Exists(FilePath))
                {
                    return null;
                }
                return JsonConvert.DeserializeObject<DealsResponse>(_fileSystem.File.ReadAllText(FilePath));
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"{nameof(DealsServicesCache)} {nameof(LoadCachedResponseIfAvailable)}() Exception: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// A missing or unreadable file gives an empty config rather than an exception.
        /// </summary>
        public static DealsResponseDataConfig LoadDealsDataConfig(IFileSystem fileSystem)
        {
            try
            {
                if (fileSystem.File.Exists(DataConfigFilePath))
                {
                    var config = JsonConvert.DeserializeObject<DealsResponseDataConfig>(fileSystem.File.ReadAllText(DataConfigFilePath));
                    if (config != null)
                    {
                        return config;
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"{nameof(DealsServicesCache)} {nameof(LoadDealsDataConfig)}() Exception: {ex.Message}");
            }
            return new DealsResponseDataConfig();
        }

        public static bool SaveDealsDataConfig(IFileSystem fileSystem, DealsResponseDataConfig config)
        {
            try
            {
                fileSystem.Directory.CreateDirectory(_dealsCacheDirectory);
                fileSystem.File.WriteAllText(DataConfigFilePath, JsonConvert.SerializeObject(config));
                return true;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"{nameof(DealsServicesCache)} {nameof(SaveDealsDataConfig)}() Exception: {ex.Message}");
                return false;
            }
        }

        private static void AddItemConfigs(DealsResponseDataConfig config, List<DealsCategory> categories)
        {
            if (categories == null)
            {
                return;
            }
            if (config.DealsContentItemsConfig == null)
            {
                config.DealsContentItemsConfig = new Dictionary<string, DealsContentItemConfig>();
            }
            foreach (DealsCategory category in categories)
            {
                if (category?.Promotions != null)
                {
                    foreach (DealsContentItem item in category.Promotions)
                    {
                        if (!string.IsNullOrEmpty(item?.CodeName) && !config.DealsContentItemsConfig.ContainsKey(item.CodeName))
                        {
                            config.DealsContentItemsConfig[item.CodeName] = new DealsContentItemConfig();
                        }
                    }
                }
                AddItemConfigs(config, category?.SubCategory);
            }
        }
    }
}
