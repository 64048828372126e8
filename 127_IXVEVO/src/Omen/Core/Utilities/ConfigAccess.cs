/*
 * Reads typed settings from a configuration source and exposes them as properties, most of them
 * cached in static Lazy fields. Create must run first, because every static lookup goes through
 * RetrieveConfigValue and the instance stored by the latest Create call. Each lookup blocks on
 * IConfigSource.GetConfigAsync, finds the key in the returned settings and converts its JToken to
 * the requested type, falling back to the type's default on any failure. A Lazy value is fetched
 * once per process, so a later Create or a change in the source does not refresh it.
 * DisabledFeatures is the exception and is read again on each access.
 */
using IXVEVO.Omen.Core.Utilities.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Utilities
{
    /// <summary>
    /// Each property is tied to its settings key string alone, so a key that does not match the
    /// source quietly yields the empty or default value and raises no error.
    /// </summary>
    public sealed class ConfigAccess : IConfigAccess
    {
        /// <summary>
        /// Set only by Create and read by the static RetrieveConfigValue, it stays null until
        /// Create has run.
        /// </summary>
        private static IConfigAccess _instance;
        private readonly IConfigSource _configSource;

        /// <summary>
        /// Internal, so code in other assemblies can get an instance only through Create, which
        /// also registers it for the static lookups.
        /// </summary>
        internal ConfigAccess(IConfigSource configSource)
        {
            _configSource = configSource;
        }

        /// <summary>
        /// Replaces the static instance on every call. Lazy values that were already computed keep
        /// the results they got from the earlier source.
        /// </summary>
        public static IConfigAccess Create(IConfigSource configSource)
        {
            _instance = new ConfigAccess(configSource);
            return _instance;
        }

        /// <summary>
        /// Shared fallbacks for a missing or unconvertible key, so callers get an empty collection
        /// and not null. Arrays are read-only when used as ICollection, so calling Add on these
        /// throws.
        /// </summary>
        private static readonly ICollection<string> _emptyCollection = Array.Empty<string>();
        private static readonly ICollection<Dictionary<string, string>> _empty2DCollection = Array.Empty<Dictionary<string, string>>();

        /// <summary>
        /// Retrieves the collection of disabled features.
        /// </summary>
        public ICollection<string> DisabledFeatures
        {
            // Unlike the Lazy-backed properties, this getter fetches and converts the config on
            // every read, so it picks up changes in the source.
            get
            {
                // Converting to HashSet<string> drops duplicate entries from the JSON array, and
                // the default comparer makes membership checks case-sensitive.
                RetrieveConfigValue(Constants.OMENCC_DISABLE_FEATURES, out HashSet<string> result);

                return result ?? _emptyCollection;
            }
        }

        /// <summary>
        /// Initializes lazily the collection of supported countries for GFN
        /// </summary>
        public ICollection<string> GFNSupportedCountries
        {
            get { return _lazyGFNSupportedCountries.Value; }
        }

        /// <summary>
        /// The factory runs on the first read of the property, and the result is cached for the
        /// process. With the default Lazy mode an exception from the factory is also cached and
        /// rethrown on every later read, for example the NullReferenceException from a read before
        /// Create.
        /// </summary>
        private static readonly Lazy<ICollection<string>> _lazyGFNSupportedCountries = new Lazy<ICollection<string>>(() =>
        {
            RetrieveConfigValue("GFN_SUPPORTED_LOCATIONS", out HashSet<string> result);

            return result ?? _emptyCollection;
        });

        /// <summary>
        /// Initializes lazily the collection of supported countries for Google Play Games
        /// </summary>
        public ICollection<string> GooglePlayGamesSupportedCountries
        {
            get { return _lazyGooglePlayGamesSupportedCountries.Value; }
        }

        /// <summary>
        /// The country lists share one pattern: each key converts to a HashSet&lt;string&gt;, and a
        /// missing or malformed value gives the shared empty collection.
        /// </summary>
        private static readonly Lazy<ICollection<string>> _lazyGooglePlayGamesSupportedCountries = new Lazy<ICollection<string>>(() =>
        {
            RetrieveConfigValue("GPG_SUPPORTED_COUNTRIES", out HashSet<string> result);

            return result ?? _emptyCollection;
        });

        /// <summary>
        /// Initializes lazily the collection of supported countries for Xbox
        /// </summary>
        public ICollection<string> XboxSupportedCountries
        {
            get { return _lazyXboxSupportedCountries.Value; }
        }

        private static readonly Lazy<ICollection<string>> _lazyXboxSupportedCountries = new Lazy<ICollection<string>>(() =>
        {
            RetrieveConfigValue("XBOX_SUPPORTED_COUNTRIES", out HashSet<string> result);

            return result ?? _emptyCollection;
        });

        /// <summary>
        /// Initializes lazily the collection of countries eligible for GFN Membership promo
        /// </summary>
        public ICollection<string> GFNPromoCountries
        {
            get { return _lazyGFNPromoCountries.Value; }
        }

        private static readonly Lazy<ICollection<string>> _lazyGFNPromoCountries = new Lazy<ICollection<string>>(() =>
        {
            RetrieveConfigValue("GFN_PROMO_COUNTRIES", out HashSet<string> result);

            return result ?? _emptyCollection;
        });

        /// <summary>
        /// Initializes lazily the collection of countries eligible for a non-GFN Membership promo
        /// </summary>
        public ICollection<Dictionary<string, string>> NonGFNPromoRegions
        {
            get { return _lazyNonGFNPromoRegions.Value; }
        }

        /// <summary>
        /// Every element of the JSON array must convert to a string-to-string dictionary. If any
        /// element fails, the whole value falls back to the empty collection. The HashSet compares
        /// dictionaries by reference, so two identical objects are both kept.
        /// </summary>
        private static readonly Lazy<ICollection<Dictionary<string, string>>> _lazyNonGFNPromoRegions = new Lazy<ICollection<Dictionary<string, string>>>(() =>
        {
            RetrieveConfigValue("NON_GFN_PROMO_REGIONS", out HashSet<Dictionary<string, string>> result);

            return result ?? _empty2DCollection;
        });

        /// <summary>
        /// Initializes lazily the collection of supported countries for incoming Game Uploads
        /// </summary>
        public ICollection<string> UploadsSupportedCountries
        {
            get { return _lazyUploadsSupportedCountries.Value; }
        }

        private static readonly Lazy<ICollection<string>> _lazyUploadsSupportedCountries = new Lazy<ICollection<string>>(() =>
        {
            RetrieveConfigValue("UPLOADS_SUPPORTED_LOCATIONS", out HashSet<string> result);

            return result ?? _emptyCollection;
        });

        /// <summary>
        /// Initializes lazily the collection of unsupported graphics cards
        /// </summary>
        public ICollection<string> UnsupportedGraphicsCards
        {
            get { return _lazyUnsupportedGraphicsCards.Value; }
        }

        private static readonly Lazy<ICollection<string>> _lazyUnsupportedGraphicsCards = new Lazy<ICollection<string>>(() =>
        {
            RetrieveConfigValue("OMENCC_UNSUPPORTED_GRAPHICS_CARDS", out HashSet<string> result);

            return result ?? _emptyCollection;
        });

        public ICollection<string> AutoLaunchSupportedDevices
        {
            get
            {
                return _lazyAutoLaunchSupportedDevices.Value;
            }
        }

        /// <summary>
        /// Each of the four auto-launch lists comes from its own key and has its own cache. They
        /// are not combined here, so callers apply them one by one.
        /// </summary>
        private static readonly Lazy<ICollection<string>> _lazyAutoLaunchSupportedDevices = new Lazy<ICollection<string>>(() =>
        {
            RetrieveConfigValue("AUTO_LAUNCH_ENABLED_DEVICES", out HashSet<string> result);

            return result ?? _emptyCollection;
        });

        public ICollection<string> AutoLaunchEnabledLanguages
        {
            get
            {
                return _lazyAutoLaunchEnabledLanguages.Value;
            }
        }

        private static readonly Lazy<ICollection<string>> _lazyAutoLaunchEnabledLanguages = new Lazy<ICollection<string>>(() =>
        {
            RetrieveConfigValue("AUTO_LAUNCH_ENABLED_LANGUAGES", out HashSet<string> result);

            return result ?? _emptyCollection;
        });

        public ICollection<string> AutoLaunchEnabledCountries
        {
            get
            {
                return _lazyAutoLaunchEnabledCountries.Value;
            }
        }

        private static readonly Lazy<ICollection<string>> _lazyAutoLaunchEnabledCountries = new Lazy<ICollection<string>>(() =>
        {
            RetrieveConfigValue("AUTO_LAUNCH_ENABLED_COUNTRIES", out HashSet<string> result);

            return result ?? _emptyCollection;
        });

        public ICollection<string> AutoLaunchEnabledDeviceModels
        {
            get
            {
                return _lazyAutoLaunchEnabledDeviceModels.Value;
            }
        }

        private static readonly Lazy<ICollection<string>> _lazyAutoLaunchEnabledDeviceModels = new Lazy<ICollection<string>>(() =>
        {
            RetrieveConfigValue("AUTO_LAUNCH_ENABLED_DEVICEMODELS", out HashSet<string> result);

            return result ?? _emptyCollection;
        });

        /// <summary>
        /// The JToken properties hand back the raw JSON subtree, and callers read its fields
        /// themselves.
        /// </summary>
        public JToken GameStoreConfig
        {
            get { return _lazyGameStoreModels.Value; }
        }

        /// <summary>
        /// A missing key or a failed lookup leaves result null, so GameStoreConfig and the JToken
        /// properties after it can return null, unlike the collection properties.
        /// </summary>
        private static readonly Lazy<JToken> _lazyGameStoreModels = new Lazy<JToken>(() =>
        {
            RetrieveConfigValue("GAMESTORE", out JToken result);

            return result ?? null;
        });

        public JToken DealsConfig
        {
            get { return _lazyDealsModels.Value; }
        }

        private static readonly Lazy<JToken> _lazyDealsModels = new Lazy<JToken>(() =>
        {
            RetrieveConfigValue("DEALS", out JToken result);

            return result ?? null;
        });

        public JToken DealsDiscountConfig
        {
            get { return _lazyDealsDiscountModels.Value; }
        }

        private static readonly Lazy<JToken> _lazyDealsDiscountModels = new Lazy<JToken>(() =>
        {
            RetrieveConfigValue("DEALS_DISCOUNT", out JToken result);

            return result ?? null;
        });

        public JToken DealsNewLayoutConfig
        {
            get { return _lazyDealsNewLayoutModels.Value; }
        }

        private static readonly Lazy<JToken> _lazyDealsNewLayoutModels = new Lazy<JToken>(() =>
        {
            RetrieveConfigValue("DEALS_NEW_LAYOUT", out JToken result);

            return result ?? null;
        });

        public JToken DealsNewLayout4Config
        {
            get { return _lazyDealsNewLayout4Models.Value; }
        }

        private static readonly Lazy<JToken> _lazyDealsNewLayout4Models = new Lazy<JToken>(() =>
        {
            RetrieveConfigValue("DEALS_NEW_LAYOUT4", out JToken result);

            return result ?? null;
        });

        public JToken RamUpgradeConfig
        {
            get { return _lazyRamUpgradeModels.Value; }
        }

        private static readonly Lazy<JToken> _lazyRamUpgradeModels = new Lazy<JToken>(() =>
        {
            RetrieveConfigValue("RAM_UPGRADE", out JToken result);

            return result ?? null;
        });

        public JToken GalleryAnonymousLikeConfig
        {
            get { return _lazyGalleryAnonymousLikeModels.Value; }
        }

        private static readonly Lazy<JToken> _lazyGalleryAnonymousLikeModels = new Lazy<JToken>(() =>
        {
            RetrieveConfigValue("GALLERY_ANONYMOUS_LIKE", out JToken result);

            return result ?? null;
        });

        public JToken MultipleImagesUploadConfig
        {
            get { return _lazyMultipleImagesUpload.Value; }
        }

        private static readonly Lazy<JToken> _lazyMultipleImagesUpload = new Lazy<JToken>(() =>
        {
            RetrieveConfigValue("GALLERY_IMAGES_MULTIPLE_UPLOAD", out JToken result);

            return result ?? null;
        });

        public JToken NotificationStackConfig
        {
            get { return _lazyNotificationStackModels.Value; }
        }

        private static readonly Lazy<JToken> _lazyNotificationStackModels = new Lazy<JToken>(() =>
        {
            RetrieveConfigValue("NOTIFICATION_STACK", out JToken result);

            return result ?? null;
        });

        public JToken AiDataCollectionConfig
        {
            get { return _lazyAiDataCollection.Value; }
        }

        private static readonly Lazy<JToken> _lazyAiDataCollection = new Lazy<JToken>(() =>
        {
            RetrieveConfigValue("AI_DATA_COLLECTION", out JToken result);

            return result ?? null;
        });

        public PromoBannerEligibilityInfo[] PromoBannerEligibilityInfos { get => _lazyPromoBannerEligibilityInfos.Value; }

        /// <summary>
        /// The value must be a JSON array whose elements each convert to
        /// PromoBannerEligibilityInfo. Otherwise an empty array is returned, never null.
        /// </summary>
        static readonly Lazy<PromoBannerEligibilityInfo[]> _lazyPromoBannerEligibilityInfos = new Lazy<PromoBannerEligibilityInfo[]>(() =>
        {
            RetrieveConfigValue("XBOX_PROMO_BANNER_DATES", out PromoBannerEligibilityInfo[] result);

            return result ?? Array.Empty<PromoBannerEligibilityInfo>();
        });

        /// <summary>
        /// Initializes lazily the URL to provide players a way to learn more about OMEN AI.
        /// </summary>
        public string OmenAiLearnMoreLink { get => _lazyOmenAiLearnMoreLink.Value; }

        /// <summary>
        /// A missing or unconvertible value gives an empty string, not null.
        /// </summary>
        private static readonly Lazy<string> _lazyOmenAiLearnMoreLink = new Lazy<string>(() =>
        {
            RetrieveConfigValue("OMEN_AI_LEARN_MORE_LINK", out string result);

            return result ?? string.Empty;
        });

        /// <summary>
        /// Initializes lazily the collection of ignore monitor processes.
        /// </summary>
        public ICollection<string> IgnoreMonitorProcesses
        {
            get
            {
                return _lazyIgnoreMonitorProcesses.Value;
            }
        }

        private static readonly Lazy<ICollection<string>> _lazyIgnoreMonitorProcesses = new Lazy<ICollection<string>>(() =>
        {
            RetrieveConfigValue(Constants.OMENCC_IGNORE_MONITOR_PROCESSES, out HashSet<string> result);

            return result ?? _emptyCollection;
        });

        /// <summary>
        /// Static entry point used by the Lazy factories. It dereferences _instance, so calling it
        /// before Create throws NullReferenceException.
        /// </summary>
        public static bool RetrieveConfigValue<T>(string key, out T value)
        {
            return _instance.TryGetValue(key, out value);
        }

        /// <summary>
        /// Returns true only when the key was found, converted, and T is a class or interface. The
        /// out value still holds the converted result when false is returned. For T = bool, value
        /// is set from config but success stays false, since bool is primitive.
        /// </summary>
        public bool TryGetValue<T>(string key, out T value)
        {
            var success = false;

            if (TryGetFromConfig(key, out value))
            {
                Type type = typeof(T);

                // Value types never report success, whether primitive like bool or a struct such
                // as DateTime, because neither is a class nor an interface.
                if (!type.IsPrimitive)
                {
                    if (type.IsClass || type.IsInterface)
                    {
                        success = true;
                    }
                }
            }

            return success;
        }

        private bool TryGetFromConfig<T>(string key, out T value)
        {
            // Sets value to default (null, false, 0) up front, so every failure path returns it,
            // including an exception thrown inside ToObject.
            value = default;

            try
            {
                // Blocks the calling thread until the async fetch completes. The source is queried
                // on every call, with no caching at this level.
                var configSettings = _configSource.GetConfigAsync().GetAwaiter().GetResult();

                // Null settings, an absent key and a null entry all skip conversion and fall
                // through to false with the default value.
                if (configSettings != null && configSettings.TryGetValue(key, out var jToken) && jToken != null)
                {
                    // A JSON shape that does not match T, such as an object where an array is
                    // expected, throws. The empty catch swallows that exception, and value stays
                    // at its default.
                    value = jToken.ToObject<T>();

                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Initializes lazily the Light Studio Supported Flag
        /// </summary>
        private static readonly Lazy<bool> _isLightStudioSupport = new Lazy<bool>(() =>
        {
            // RetrieveConfigValue reports false for bool, but result still holds the converted
            // setting. A missing key or a failure leaves it false, so support defaults to off.
            RetrieveConfigValue("LIGHT_STUDIO_SUPPORTED", out bool result);
            return result;
        });

        public bool IsLightStudioSupport
        {
            get { return _isLightStudioSupport.Value; }
        }

    }
}
