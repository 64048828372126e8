/*
 * Keeps the image gallery's persisted preferences and paging state as named entries in the shared
 * settings store. Almost every value is read from and written to that store through
 * OmenCommandCenterSettingsProvider on each access: sort order and column per gallery view, string
 * last-evaluated keys for paged fetches, schema version numbers, new-image counters and dates, a
 * like-update timestamp and a browse folder. Counters, dates and schema versions pass through a
 * private pair of helpers that store them as decimal strings and parse them back, so any value
 * that is missing or cannot be parsed reads as 0. The per-instance backing fields only hold the
 * last value read or written. The static Instance, the static schema version field and the static
 * UpdatedHashes dictionary are shared by every instance.
 */
namespace IXVEVO.Omen.Features.Services.Gallery.Common.Utility
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using IXVEVO.Omen.Core.Utilities;
    using IXVEVO.Omen.Core.Utilities.Settings;
    using IXVEVO.Omen.Features.Services.Gallery.Common.Config;
    using IXVEVO.Omen.Features.Services.Gallery.Common.Models;

    /// <summary>
    /// Image gallery store
    /// </summary>
    public class ImageGalleryStore
    {
        /// <summary>
        /// GALLERY_CACHE_REFRESH_FREQUENCY key name in registry
        /// </summary>
        internal const string GALLERY_CACHE_REFRESH_FREQUENCY = "GalleryCacheRefreshFrequency";

        /// <summary>
        /// WallpaperTableSchemaVersion key name in registry
        /// </summary>
        internal const string WALLPAPER_TABLE_SCHEMA_VERSION = "WallpaperTableSchemaVersion";

        /// <summary>
        /// WallpaperV2TableSchemaVersion key name in registry
        /// </summary>
        internal const string WALLPAPER_V2_TABLE_SCHEMA_VERSION = "WallpaperV2TableSchemaVersion";

        /// <summary>
        /// SpotlightCollectionTableSchemaVersion key name in registry
        /// </summary>
        internal const string SPOTLIGHT_COLLECTION_TABLE_SCHEMA_VERSION = "SpotlightCollectionTableSchemaVersion";

        /// <summary>
        /// GameNameSyncDate key name in registry
        /// </summary>
        public const string GAME_NAME_SYNC_DATE = "GameNameSyncDate";

        /// <summary>
        /// NewlyAddedImageCountKey key name in registry
        /// </summary>
        public const string NEWLY_ADDED_IMAGE_COUNT_KEY = "NewlyAddedImageCountKey";

        /// <summary>
        /// GalleryBrowseDefaultPath key name in registry
        /// </summary>
        public const string GALLERY_BROWSE_DEFAULT_PATH = "GalleryBrowseDefaultPath";

        /// <summary>
        /// NewlyPublishedOmenCountKey key name in registry
        /// </summary>
        public const string NEWLY_PUBLISHED_OMEN_COUNT_KEY = "NewlyPublishedOmenCountKey";

        /// <summary>
        /// NewlyPublishedOmenDateKey key name in registry
        /// </summary>
        public const string NEWLY_PUBLISHED_OMEN_DATE_KEY = "NewlyPublishedOmenDateKey";

        /// <summary>
        /// NewlyPublishedOmenCheckDateKey key name in registry
        /// </summary>
        public const string NEWLY_PUBLISHED_OMEN_CHECK_DATE_KEY = "NewlyPublishedOmenCheckDateKey";

        /// <summary>
        /// Private names of the stored settings. The string, not the constant's name, is the key
        /// actually persisted, so changing a string leaves any value saved under the old name
        /// unreachable.
        /// </summary>
        private const string GALLERY_FEATURED_COLLECTION_SORT_ORDER = "GalleryFeaturedCollectionSortOrder";
        private const string GALLERY_FEATURED_COLLECTION_SORT_COLUMN = "GalleryFeaturedCollectionSortColumn";
        private const string GALLERY_FEATURED_WALLPAPERS_SORT_ORDER = "GalleryFeaturedWallpapersSortOrder";
        private const string GALLERY_FEATURED_WALLPAPERS_SORT_COLUMN = "GalleryFeaturedWallpapersSortColumn";
        /// <summary>
        /// The constants named for the global and artwork collections hold strings that say
        /// "Wallpapers". These strings are the stored keys and must stay as they are.
        /// </summary>
        private const string GALLERY_GLOBAL_COLLECTION_SORT_ORDER = "GalleryGlobalWallpapersSortOrder";
        private const string GALLERY_GLOBAL_COLLECTION_SORT_COLUMN = "GalleryGlobalWallpapersSortColumn";
        private const string GALLERY_ARTWORK_COLLECTION_SORT_ORDER = "GalleryArtworkWallpapersSortOrder";
        private const string GALLERY_ARTWORK_COLLECTION_SORT_COLUMN = "GalleryArtworkWallpapersSortColumn";
        private const string GALLERY_SEARCH_SORT_ORDER = "GallerySearchSortOrder";
        private const string GALLERY_SEARCH_SORT_COLUMN = "GallerySearchSortColumn";
        /// <summary>
        /// Keys under which string last-evaluated keys are saved for each gallery source. The
        /// getters below read them back as empty strings when nothing can be read.
        /// </summary>
        private const string GALLERY_ARTWORK_LAST_EVALUATED_KEY = "GalleryArtworkLastEvaluatedKey";
        private const string GALLERY_FEATURED_COLLECTION_LAST_EVALUATED_KEY = "GalleryFeaturedCollectionLastEvaluatedKey";
        private const string GALLERY_GLOBAL_LAST_EVALUATED_KEY = "GalleryGlobalLastEvaluatedKey";
        private const string GALLERY_GAME_NAME_LAST_EVALUATED_KEY = "GalleryGameNameLastEvaluatedKey";
        /// <summary>
        /// The "_v4" suffix is part of the stored name, so these values are kept apart from any
        /// entries with the same base name but no suffix.
        /// </summary>
        private const string GALLERY_DYNAMIC_EVALUATED_KEY_V4 = "GalleryDynamicEvaluatedKey_v4";
        /// <summary>
        /// Holds a long timestamp rather than a string key. It is read with a 0L fallback in
        /// GalleryLikeUpdateLastTimestamp.
        /// </summary>
        private const string GALLERY_LIKE_UPDATE_LAST_TIMESTAMP_V4 = "GalleryLikeUpdateLastTimestamp_v4";
        private const string GALLERY_IMAGE_TAGS_LAST_EVALUATED_KEY_V4 = "GalleryImageTagsLastEvaluatedKey_v4";
        private const string GALLERY_USER_ACTIONS_LAST_EVALUATED_KEY_V4 = "GalleryUserActionsLastEvaluatedKey_v4";
        private const string GALLERY_USER_IMAGES_LAST_EVALUATED_KEY_V4 = "GalleryUserImagesLastEvaluatedKey_v4";
        private const string GALLERY_FEATURE_COLLECTION_SET_LAST_EVALUATED_KEY_V4 = "GalleryFeaturedCollectionSetEvaluatedKey_v4";

        /// <summary>
        /// Init methods
        /// </summary>
        public ImageGalleryStore()
        {
        }

        /// <summary>
        /// Gets Instance
        /// </summary>
        public static ImageGalleryStore Instance { get; private set; } = new ImageGalleryStore();

        /// <summary>
        /// Gets or sets a value indicating whether wallpaper details are shown or not.
        /// </summary>
        public static bool GalleryShowWallpaperDetails { get; set; }

        /// <summary>
        /// Static, so every instance shares it. The starting -1 only lasts until the first read,
        /// because that read overwrites it with the int.TryParse result, which is 0 when the stored
        /// text does not parse.
        /// </summary>
        private static int _wallpapersCollectionTableSchemaVersion = -1;
        /// <summary>
        /// Per-instance fields that hold the last value read or written. Each getter overwrites its
        /// field from the store on every call, so these are never a source of truth on their own.
        /// </summary>
        private int _wallpaperTableSchemaVersion = -1;
        private int _wallpaperV2TableSchemaVersion = -1;
        private int _newlyAddedImageCount = 0;
        private int _newlyPublishedOmenCount = 0;
        private long _newlyPublishedDate = 0;
        private long _newlyPublishedCheckDate = 0;
        /// <summary>
        /// Assigned by the search sort setters only. The matching getters read the settings store,
        /// not these fields.
        /// </summary>
        private int _gallerySearchSortColumn;
        private int _gallerySearchSortOrder;
        /// <summary>
        /// Starts as the user's desktop folder when the object is built. The
        /// GalleryBrowseDefaultPath getter replaces it on each read.
        /// </summary>
        private string _galleryBrowseDefaultPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

        /// <summary>
        /// Builds a new OCCCommonStore on every access, so nothing is cached between calls and each
        /// check reads a fresh store object.
        /// </summary>
        private IOCCCommonStore CommonStore
        {
            get
            {
                return new OCCCommonStore();
            }
        }

        /// <summary>
        /// Featured Collection sort order type
        /// </summary>
        public virtual int FeaturedCollectionSortOrder
        {
            // Returns the stored value only when the provider reports success, otherwise 0. A
            // missing setting and a stored 0 therefore look the same to callers.
            get
            {
                int sortOrder;
                if (OmenCommandCenterSettingsProvider.TryGetValueFromSettings(GALLERY_FEATURED_COLLECTION_SORT_ORDER, out sortOrder, 0))
                {
                    return sortOrder;
                }

                return 0;
            }

            // Writes straight to the provider. The return value of TrySetValueToSettings is not
            // checked, so the setter gives no signal about whether the write happened.
            set
            {
                OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_FEATURED_COLLECTION_SORT_ORDER, value);
            }
        }

        /// <summary>
        /// Featured Collection sort column
        /// </summary>
        public virtual int FeaturedCollectionSortColumn
        {
            // Same read pattern as the sort order, under the featured-collection column key, with
            // 0 as the fallback.
            get
            {
                int sortColumn;
                if (OmenCommandCenterSettingsProvider.TryGetValueFromSettings(GALLERY_FEATURED_COLLECTION_SORT_COLUMN, out sortColumn, 0))
                {
                    return sortColumn;
                }

                return 0;
            }

            set
            {
                OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_FEATURED_COLLECTION_SORT_COLUMN, value);
            }
        }

        /// <summary>
        /// Featured wallpapers sort order type
        /// </summary>
        public virtual int FeaturedWallpapersSortOrder
        {
            // Sort order for the featured wallpapers view. It reads 0 when the setting cannot be
            // read.
            get
            {
                int sortOrder;
                if (OmenCommandCenterSettingsProvider.TryGetValueFromSettings(GALLERY_FEATURED_WALLPAPERS_SORT_ORDER, out sortOrder, 0))
                {
                    return sortOrder;
                }

                return 0;
            }

            set
            {
                OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_FEATURED_WALLPAPERS_SORT_ORDER, value);
            }
        }

        /// <summary>
        /// Featured wallpapers sort column
        /// </summary>
        public virtual int FeaturedWallpapersSortColumn
        {
            // Sort column for the featured wallpapers view. A failed read yields 0.
            get
            {
                int sortColumn;
                if (OmenCommandCenterSettingsProvider.TryGetValueFromSettings(GALLERY_FEATURED_WALLPAPERS_SORT_COLUMN, out sortColumn, 0))
                {
                    return sortColumn;
                }

                return 0;
            }

            set
            {
                OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_FEATURED_WALLPAPERS_SORT_COLUMN, value);
            }
        }

        /// <summary>
        /// Global Collection sort order type
        /// </summary>
        public virtual int GlobalCollectionSortOrder
        {
            // Reads the key whose stored name is "GalleryGlobalWallpapersSortOrder". A failed read
            // yields 0.
            get
            {
                int sortOrder;
                if (OmenCommandCenterSettingsProvider.TryGetValueFromSettings(GALLERY_GLOBAL_COLLECTION_SORT_ORDER, out sortOrder, 0))
                {
                    return sortOrder;
                }

                return 0;
            }

            set
            {
                OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_GLOBAL_COLLECTION_SORT_ORDER, value);
            }
        }

        /// <summary>
        /// Global Collection sort column
        /// </summary>
        public virtual int GlobalCollectionSortColumn
        {
            // Global view sort column, stored under the "...GlobalWallpapersSortColumn" name. A
            // failed read yields 0.
            get
            {
                int sortColumn;
                if (OmenCommandCenterSettingsProvider.TryGetValueFromSettings(GALLERY_GLOBAL_COLLECTION_SORT_COLUMN, out sortColumn, 0))
                {
                    return sortColumn;
                }

                return 0;
            }

            set
            {
                OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_GLOBAL_COLLECTION_SORT_COLUMN, value);
            }
        }

        /// <summary>
        /// Artwork Collection sort order type
        /// </summary>
        public virtual int ArtworkCollectionSortOrder
        {
            // Artwork view sort order, read from its own key. A failed read yields 0.
            get
            {
                int sortOrder;
                if (OmenCommandCenterSettingsProvider.TryGetValueFromSettings(GALLERY_ARTWORK_COLLECTION_SORT_ORDER, out sortOrder, 0))
                {
                    return sortOrder;
                }

                return 0;
            }

            set
            {
                OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_ARTWORK_COLLECTION_SORT_ORDER, value);
            }
        }

        /// <summary>
        /// Artwork Collection sort column
        /// </summary>
        public virtual int ArtworkCollectionSortColumn
        {
            // Artwork view sort column. A failed read yields 0.
            get
            {
                int sortColumn;
                if (OmenCommandCenterSettingsProvider.TryGetValueFromSettings(GALLERY_ARTWORK_COLLECTION_SORT_COLUMN, out sortColumn, 0))
                {
                    return sortColumn;
                }

                return 0;
            }

            set
            {
                OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_ARTWORK_COLLECTION_SORT_COLUMN, value);
            }
        }

        /// <summary>
        /// Gets or sets sort column
        /// </summary>
        public virtual int GallerySearchSortColumn
        {
            // Search results sort column. It always comes from the settings store, not from
            // _gallerySearchSortColumn.
            get
            {
                int sortColumn;
                if (OmenCommandCenterSettingsProvider.TryGetValueFromSettings(GALLERY_SEARCH_SORT_COLUMN, out sortColumn, 0))
                {
                    return sortColumn;
                }

                return 0;
            }

            set
            {
                // The value is persisted first and then copied into the field. Because the getter
                // ignores the field, a later read shows whatever the store returns.
                OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_SEARCH_SORT_COLUMN, value);
                _gallerySearchSortColumn = value;
            }
        }

        /// <summary>
        /// Gets or sets sort order
        /// </summary>
        public virtual int GallerySearchSortOrder
        {
            // Search results sort order. It reads 0 when the provider reports failure.
            get
            {
                int sortOrder;
                if (OmenCommandCenterSettingsProvider.TryGetValueFromSettings(GALLERY_SEARCH_SORT_ORDER, out sortOrder, 0))
                {
                    return sortOrder;
                }

                return 0;
            }

            set
            {
                // Persists the order and mirrors it into _gallerySearchSortOrder. The getter reads
                // only the store.
                OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_SEARCH_SORT_ORDER, value);
                _gallerySearchSortOrder = value;
            }
        }

        /// <summary>
        /// Gets or sets wallpaper table schema version
        /// </summary>
        public int WallpaperTableSchemaVersion
        {
            get
            {
                // Parses the stored text on every read. For example "3" gives 3, while a missing
                // entry arrives as an empty string and gives 0 because int.TryParse writes 0 to
                // the field on failure, replacing the initial -1.
                int.TryParse(ReadValueFromRegistry(WALLPAPER_TABLE_SCHEMA_VERSION), out _wallpaperTableSchemaVersion);
                return _wallpaperTableSchemaVersion;
            }

            set
            {
                // Stored as a decimal string, so 5 becomes "5" and is parsed back by the getter.
                // The field is updated after the write.
                WriteStringValueToRegistry(WALLPAPER_TABLE_SCHEMA_VERSION, $"{value}");
                _wallpaperTableSchemaVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets Wallpaper V2 table schema version
        /// </summary>
        public int WallpaperV2TableSchemaVersion
        {
            get
            {
                // Same parse-on-read scheme as WallpaperTableSchemaVersion but under its own key,
                // so the two versions are tracked independently.
                int.TryParse(ReadValueFromRegistry(WALLPAPER_V2_TABLE_SCHEMA_VERSION), out _wallpaperV2TableSchemaVersion);
                return _wallpaperV2TableSchemaVersion;
            }

            set
            {
                // Writes the V2 version as text and mirrors it into the instance field.
                WriteStringValueToRegistry(WALLPAPER_V2_TABLE_SCHEMA_VERSION, $"{value}");
                _wallpaperV2TableSchemaVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets GameNameDeatiels last evaluated Key in session
        /// </summary>
        public virtual string GameNameCollectionLastEvaluatedKey
        {
            get
            {
                string key;
                // Passes (string)null as the fallback argument. When the provider reports failure
                // the getter returns string.Empty, so callers test for emptiness rather than null
                // in that case.
                if (OmenCommandCenterSettingsProvider.TryGetValueFromSettings(GALLERY_GAME_NAME_LAST_EVALUATED_KEY, out key, (string)null))
                {
                    return key;
                }

                return string.Empty;
            }

            set
            {
                // Stores the value exactly as given. Clearing the cursor means setting it to an
                // empty string or null, whichever the caller chooses.
                OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_GAME_NAME_LAST_EVALUATED_KEY, value);
            }
        }

        /// <summary>
        /// Gets or sets Artwork last evaluated Key in session
        /// </summary>
        public virtual string ArtworkCollectionLastEvaluatedKey
        {
            get
            {
                string key;
                // Artwork paging key. It uses the same success check and the same empty-string
                // result on failure.
                if (OmenCommandCenterSettingsProvider.TryGetValueFromSettings(GALLERY_ARTWORK_LAST_EVALUATED_KEY, out key, (string)null))
                {
                    return key;
                }

                return string.Empty;
            }

            set
            {
                OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_ARTWORK_LAST_EVALUATED_KEY, value);
            }
        }

        /// <summary>
        /// Gets or sets Featured last evaluated Key in session
        /// </summary>
        public virtual string FeaturedCollectionLastEvaluatedKey
        {
            get
            {
                string key;
                // Featured collection paging key. It is read fresh from the store on each access.
                if (OmenCommandCenterSettingsProvider.TryGetValueFromSettings(GALLERY_FEATURED_COLLECTION_LAST_EVALUATED_KEY, out key, (string)null))
                {
                    return key;
                }

                return string.Empty;
            }

            set
            {
                OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_FEATURED_COLLECTION_LAST_EVALUATED_KEY, value);
            }
        }

        /// <summary>
        /// Gets or sets Global last evaluated Key in session
        /// </summary>
        public virtual string GlobalCollectionLastEvaluatedKey
        {
            get
            {
                string key;
                // Global collection paging key. It returns string.Empty when the provider reports
                // failure.
                if (OmenCommandCenterSettingsProvider.TryGetValueFromSettings(GALLERY_GLOBAL_LAST_EVALUATED_KEY, out key, (string)null))
                {
                    return key;
                }

                return string.Empty;
            }

            set
            {
                OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_GLOBAL_LAST_EVALUATED_KEY, value);
            }
        }

        /// <summary>
        /// Gets or sets Dynamic last evaluated Key in session
        /// </summary>
        public virtual string DynamicLastEvaluatedKey_V4
        {
            get
            {
                string key;
                // Reads the "_v4" dynamic key. Only a successful read returns the stored string.
                if (OmenCommandCenterSettingsProvider.TryGetValueFromSettings(GALLERY_DYNAMIC_EVALUATED_KEY_V4, out key, (string)null))
                {
                    return key;
                }

                return string.Empty;
            }

            set
            {
                OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_DYNAMIC_EVALUATED_KEY_V4, value);
            }
        }

        /// <summary>
        /// Gets or sets Feature collection last evaluated Key in session
        /// </summary>
        public virtual string FeatureCollectionSetLastEvaluatedKey_V4
        {
            get
            {
                string key;
                // Featured collection set paging key for the "_v4" entries. A failed read gives
                // string.Empty.
                if (OmenCommandCenterSettingsProvider.TryGetValueFromSettings(GALLERY_FEATURE_COLLECTION_SET_LAST_EVALUATED_KEY_V4, out key, (string)null))
                {
                    return key;
                }

                return string.Empty;
            }

            set
            {
                OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_FEATURE_COLLECTION_SET_LAST_EVALUATED_KEY_V4, value);
            }
        }

        /// <summary>
        /// Gets or sets NewlyAddedImageCount
        /// </summary>
        public int NewlyAddedImageCount
        {
            get
            {
                // Parses the stored count on each read. Text such as "12" gives 12, and anything
                // int.TryParse rejects, including an empty string, gives 0.
                int.TryParse(ReadValueFromRegistry(NEWLY_ADDED_IMAGE_COUNT_KEY), out _newlyAddedImageCount);
                return _newlyAddedImageCount;
            }

            set
            {
                // Persists the count as text, so a counter kept here survives as long as the
                // settings entry does.
                WriteStringValueToRegistry(NEWLY_ADDED_IMAGE_COUNT_KEY, $"{value}");
                _newlyAddedImageCount = value;
            }
        }

        /// <summary>
        /// Gets or sets NewlyPublishedOmenDate
        /// </summary>
        public long NewlyOmenPublishedDate
        {
            get
            {
                // Parsed as long, so values above the int range can be held. Unreadable or missing
                // text gives 0.
                long.TryParse(ReadValueFromRegistry(NEWLY_PUBLISHED_OMEN_DATE_KEY), out _newlyPublishedDate);
                return _newlyPublishedDate;
            }

            set
            {
                // Writes the date value as its decimal text, for example 1234 becomes "1234".
                WriteStringValueToRegistry(NEWLY_PUBLISHED_OMEN_DATE_KEY, $"{value}");
                _newlyPublishedDate = value;
            }
        }

        /// <summary>
        /// Gets or sets NewlyPublishedOmenCheckDate
        /// </summary>
        public long NewlyOmenPublishedCheckDate
        {
            get
            {
                // Same long parse as NewlyOmenPublishedDate, under a separate key, so the check
                // date and the published date can differ.
                long.TryParse(ReadValueFromRegistry(NEWLY_PUBLISHED_OMEN_CHECK_DATE_KEY), out _newlyPublishedCheckDate);
                return _newlyPublishedCheckDate;
            }

            set
            {
                // Stores the check date as text and mirrors it into its instance field.
                WriteStringValueToRegistry(NEWLY_PUBLISHED_OMEN_CHECK_DATE_KEY, $"{value}");
                _newlyPublishedCheckDate = value;
            }
        }

        /// <summary>
        /// Gets or sets Newly Omen Published Image Count
        /// </summary>
        public int NewlyOmenPublishedImageCount
        {
            get
            {
                // Count of newly published images, parsed from text on each read. A missing entry
                // gives 0.
                int.TryParse(ReadValueFromRegistry(NEWLY_PUBLISHED_OMEN_COUNT_KEY), out _newlyPublishedOmenCount);
                return _newlyPublishedOmenCount;
            }

            set
            {
                // Persists the count as text before updating the field.
                WriteStringValueToRegistry(NEWLY_PUBLISHED_OMEN_COUNT_KEY, $"{value}");
                _newlyPublishedOmenCount = value;
            }
        }

        /// <summary>
        /// Gets or sets Newly image tags last evaluated Key in session
        /// </summary>
        public virtual string ImageTagsLastEvaluatedKey_V4
        {
            get
            {
                string key;
                // Image tags paging key under the "_v4" name. A failed read gives string.Empty.
                if (OmenCommandCenterSettingsProvider.TryGetValueFromSettings(GALLERY_IMAGE_TAGS_LAST_EVALUATED_KEY_V4, out key, (string)null))
                {
                    return key;
                }

                return string.Empty;
            }

            set
            {
                OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_IMAGE_TAGS_LAST_EVALUATED_KEY_V4, value);
            }
        }

        /// <summary>
        /// Gets or sets Newly user actionsLast evaluated Key in session
        /// </summary>
        public virtual string UserActionsLastEvaluatedKey_V4
        {
            get
            {
                string key;
                // User actions paging key. It follows the same success check as the other string
                // keys.
                if (OmenCommandCenterSettingsProvider.TryGetValueFromSettings(GALLERY_USER_ACTIONS_LAST_EVALUATED_KEY_V4, out key, (string)null))
                {
                    return key;
                }

                return string.Empty;
            }

            set
            {
                OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_USER_ACTIONS_LAST_EVALUATED_KEY_V4, value);
            }
        }

        /// <summary>
        /// Gets or sets Newly user images Last evaluated Key in session
        /// </summary>
        public virtual string UserImagesLastEvaluatedKey_V4
        {
            get
            {
                string key;
                // User images paging key. A failed read gives string.Empty.
                if (OmenCommandCenterSettingsProvider.TryGetValueFromSettings(GALLERY_USER_IMAGES_LAST_EVALUATED_KEY_V4, out key, (string)null))
                {
                    return key;
                }

                return string.Empty;
            }

            set
            {
                OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_USER_IMAGES_LAST_EVALUATED_KEY_V4, value);
            }
        }

        /// <summary>
        /// Write string value into regitry
        /// </summary>
        /// <param name="keyName">Registry node key name</param>
        /// <param name="value">Registry value</param>
        private void WriteStringValueToRegistry(string keyName, string value)
        {
            // Despite its name, this helper forwards to the same settings provider that the other
            // properties call directly, so both kinds of value end up in one store.
            OmenCommandCenterSettingsProvider.TrySetValueToSettings(keyName, value);
        }

        /// <summary>
        /// Reads string values from registry node
        /// </summary>
        /// <param name="keyName">Registry node key name</param>
        private string ReadValueFromRegistry(string keyName)
        {
            string value;
            // Returns the stored text on success and string.Empty otherwise. That empty string is
            // what the numeric getters turn into 0.
            if (OmenCommandCenterSettingsProvider.TryGetValueFromSettings(keyName, out value, (string)null))
            {
                return value;
            }

            return string.Empty;
        }

        /// <summary>
        /// Get image base url
        /// </summary>
        /// <returns>image base url</returns>
        public string ImageGalleryBaseUrl
        {
            get
            {
                // A fixed address returned on every call, with no settings lookup. Changing it
                // means editing this literal.
                return "https://content.gallery-cdn.example";
            }
        }

        /// <summary>
        /// Get image base url nocache
        /// </summary>
        /// <returns>image base url</returns>
        public string ImageGalleryBaseUrlNoCache
        {
            get
            {
                // The no-cache counterpart is also a fixed literal, separate from
                // ImageGalleryBaseUrl.
                return "https://www.gallery-cdn.example";
            }
        }

        /// <summary>
        /// Get gallery refresh rate
        /// </summary>
        /// <returns>RefreshRate</returns>
        public virtual int GetRefreshRate()
        {
            // Delegates straight to ImageGalleryConfig, with no caching or adjustment here.
            return ImageGalleryConfig.GetRefreshRate();
        }

        /// <summary>
        /// Check if user is looged in
        /// </summary>
        /// <returns>user is logged in or not</returns>
        public virtual bool IsUserLoggedIn()
        {
            // A user counts as logged in when the access token is neither null nor empty. The
            // token's validity or expiry is not checked here.
            return !string.IsNullOrEmpty(CommonStore.AccessToken);
        }

        /// <summary>
        /// Get or set GalleryLikeUpdateLastTimestamp
        /// </summary>
        public virtual long GalleryLikeUpdateLastTimestamp
        {
            get
            {
                long timestamp;
                // The success flag is ignored, so the result is whatever the provider places in
                // the out parameter. 0L is passed as its fallback argument.
                OmenCommandCenterSettingsProvider.TryGetValueFromSettings(GALLERY_LIKE_UPDATE_LAST_TIMESTAMP_V4, out timestamp, 0L);
                return timestamp;
            }

            set
            {
                // Stores the timestamp as a long, not as text, unlike the counters and dates
                // above.
                OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_LIKE_UPDATE_LAST_TIMESTAMP_V4, value);
            }
        }

        /// <summary>
        /// Gets or sets wallpaper collection table schema Version
        /// </summary>
        public static int WallpapersCollectionTableSchemaVersion
        {
            get
            {
                string currentValue;
                // This static property stores its value under the
                // SPOTLIGHT_COLLECTION_TABLE_SCHEMA_VERSION key. The read result is not checked,
                // so a failed read leaves currentValue as the provider sets it.
                OmenCommandCenterSettingsProvider.TryGetValueFromSettings(SPOTLIGHT_COLLECTION_TABLE_SCHEMA_VERSION, out currentValue, (string)null);
                // When currentValue is null or not numeric, int.TryParse writes 0 into the shared
                // static field.
                int.TryParse(currentValue, out _wallpapersCollectionTableSchemaVersion);
                return _wallpapersCollectionTableSchemaVersion;
            }

            set
            {
                // Writes the version as text. Because the field is static, the new value is
                // visible through every instance.
                OmenCommandCenterSettingsProvider.TrySetValueToSettings(SPOTLIGHT_COLLECTION_TABLE_SCHEMA_VERSION, $"{value}");
                _wallpapersCollectionTableSchemaVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets GameName Sync Date
        /// </summary>
        public virtual string GameNameSyncDate
        {
            get
            {
                string gameNameSyncDate;
                // The sync date is kept and returned as a plain string. It is not parsed or
                // validated here.
                if (OmenCommandCenterSettingsProvider.TryGetValueFromSettings(GAME_NAME_SYNC_DATE, out gameNameSyncDate, (string)null))
                {
                    return gameNameSyncDate;
                }

                return string.Empty;
            }

            set
            {
                // Stores whatever string the caller gives, including its format.
                OmenCommandCenterSettingsProvider.TrySetValueToSettings(GAME_NAME_SYNC_DATE, value);
            }
        }

        /// <summary>
        /// Gets or Sets gallery Browser last location path
        /// </summary>
        public virtual string GalleryBrowseDefaultPath
        {
            get
            {
                string value;
                // The provider's result is not checked. The next line handles an empty or null
                // value either way.
                OmenCommandCenterSettingsProvider.TryGetValueFromSettings(GALLERY_BROWSE_DEFAULT_PATH, out value, (string)null);
                // Falls back when the stored path is empty or no longer names an existing
                // directory. For example, a saved folder that was deleted sends the browser back
                // to the desktop.
                if (string.IsNullOrEmpty(value) || !Directory.Exists(value))
                {
                    value = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }

                // The resolved path, stored or fallback, is cached. The store itself is not
                // rewritten with the fallback.
                _galleryBrowseDefaultPath = value;
                return _galleryBrowseDefaultPath;
            }

            set
            {
                // Saves the path without checking that it exists. The getter re-checks it and
                // falls back on every read.
                OmenCommandCenterSettingsProvider.TrySetValueToSettings(GALLERY_BROWSE_DEFAULT_PATH, value);
                _galleryBrowseDefaultPath = value;
            }
        }

        /// <summary>
        /// Update Hash Files
        /// </summary>
        public static Dictionary<ImageHashType, string> UpdatedHashes = new Dictionary<ImageHashType, string>();
    }
}
