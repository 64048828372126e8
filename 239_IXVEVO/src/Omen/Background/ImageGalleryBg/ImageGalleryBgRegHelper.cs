/*
 * Keeps the per-section paging keys of the gallery syncs in a lazily created ImageGalleryStore,
 * mapping the section names COMMUNITY_ARTWORK, FEATURE_COLLECTION, GLOBAL and GAME_NAME to
 * separate store properties. ImageGalleryBgDBHelper reads a key before paging and writes it back
 * afterwards. Saving the GAME_NAME key also stamps today's date, which ShouldGameNameSync later
 * compares against a day interval. The two reset methods clear keys so the next sync starts from
 * the first page.
 */
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.ImageGalleryCommonLib.Repository;
using IXVEVO.Omen.ImageGalleryCommonLib.Services;
using IXVEVO.Omen.ImageGalleryCommonLib.Utility;
using System;

namespace IXVEVO.Omen.Background.ImageGalleryBg
{
    public class ImageGalleryBgRegHelper
    {
        internal ImageGalleryStore _imageGalleryStore;
        internal WallpapersCollectionRepository _wallpapersCollectionRepository;
        internal ImageGalleryServiceControl _imageGalleryHttpService;
        internal bool _isGalleryRefreshReq;
        internal WallpapersRepository _wallpapersRepository;
        internal GameNameRepository _gameNameRepository;

        /// <summary>
        /// Gets or sets the wallpapers repo.
        /// </summary>
        /// <value>
        /// The wallpapers repo.
        /// </value>
        public WallpapersRepository WallpapersRepos
        {
            get
            {
                if (null == _wallpapersRepository)
                {
                    _wallpapersRepository = new WallpapersRepository(false);
                }

                return _wallpapersRepository;
            }

            set
            {
                _wallpapersRepository = value;
            }
        }

        /// <summary>
        /// Gets or sets the image gallery store access.
        /// </summary>
        /// <value>
        /// The image gallery store access.
        /// </value>
        public ImageGalleryStore ImageGalleryStoreAccess
        {
            get
            {
                if (_imageGalleryStore == null)
                {
                    _imageGalleryStore = new ImageGalleryStore();
                }

                return _imageGalleryStore;
            }

            set
            {
                _imageGalleryStore = value;
            }
        }

        /// <summary>
        /// Resets all last evaluated key.
        /// </summary>
        public void ResetAllLastEvaluatedKey()
        {
            // Clearing GAME_NAME goes through SetLastEvaluatedKey, so it also restamps
            // GameNameSyncDate with today's date.
            SetLastEvaluatedKey("COMMUNITY_ARTWORK", string.Empty);
            SetLastEvaluatedKey("FEATURE_COLLECTION", string.Empty);
            SetLastEvaluatedKey("GLOBAL", string.Empty);
            SetLastEvaluatedKey("GAME_NAME", string.Empty);
        }

        /// <summary>
        /// Sets the last evaluated key.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="lastEvaluatedKey">The last evaluated key.</param>
        public void SetLastEvaluatedKey(string section, string lastEvaluatedKey)
        {
            // Unknown section names are ignored.
            switch (section)
            {
                case "COMMUNITY_ARTWORK":
                    ImageGalleryStoreAccess.ArtworkCollectionLastEvaluatedKey = lastEvaluatedKey;
                    break;

                case "FEATURE_COLLECTION":
                    ImageGalleryStoreAccess.FeaturedCollectionLastEvaluatedKey = lastEvaluatedKey;
                    break;

                case "GLOBAL":
                    ImageGalleryStoreAccess.GlobalCollectionLastEvaluatedKey = lastEvaluatedKey;
                    break;

                case "GAME_NAME":
                    ImageGalleryStoreAccess.GameNameCollectionLastEvaluatedKey = lastEvaluatedKey;
                    // Stored with ToShortDateString, so its format follows the current culture;
                    // ShouldGameNameSync parses it back with the matching "d" pattern.
                    ImageGalleryStoreAccess.GameNameSyncDate = DateTime.Today.ToShortDateString();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Gets the last evaluated key.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <returns></returns>
        public string GetLastEvaluatedKey(string section)
        {
            switch (section)
            {
                case "COMMUNITY_ARTWORK":
                    return ImageGalleryStoreAccess.ArtworkCollectionLastEvaluatedKey;

                case "FEATURE_COLLECTION":
                    return ImageGalleryStoreAccess.FeaturedCollectionLastEvaluatedKey;

                case "GLOBAL":
                    return ImageGalleryStoreAccess.GlobalCollectionLastEvaluatedKey;

                case "GAME_NAME":
                    return ImageGalleryStoreAccess.GameNameCollectionLastEvaluatedKey;

                default:
                    // Null for unknown sections; the sync methods treat it like an empty key and
                    // start from the first page.
                    return null;
            }
        }

        /// <summary>
        /// Resets the last evaluated key.
        /// </summary>
        public void ResetLastEvaluatedKey()
        {
            // Keys are only cleared when the local GLOBAL section has no data; GAME_NAME is never
            // cleared here, and COMMUNITY_ARTWORK only when user uploads are enabled.
            if (!WallpapersRepos.IsDataAvailable("GLOBAL"))
            {
                if (FeatureToggle.Instance.ShouldEnableGalleryUserUploads())
                {
                    SetLastEvaluatedKey("COMMUNITY_ARTWORK", string.Empty);
                }

                SetLastEvaluatedKey("FEATURE_COLLECTION", string.Empty);
                SetLastEvaluatedKey("GLOBAL", string.Empty);
            }
        }

        /// <summary>
        /// Determines whether the game names should be synced.
        /// </summary>
        /// <param name="syncFreq">The sync frequency in days.</param>
        public bool ShouldGameNameSync(int syncFreq)
        {
            string syncDateString = ImageGalleryStoreAccess.GameNameSyncDate;
            // No date has been stored yet, so a sync is due.
            if (string.IsNullOrEmpty(syncDateString))
            {
                return true;
            }

            DateTime syncDate = DateTime.MinValue;
            try
            {
                // Parsed with the current culture's short date pattern; a value that no longer
                // parses, for example after a culture change, forces a sync.
                syncDate = DateTime.ParseExact(syncDateString, "d", null);
            }
            catch (Exception)
            {
                return true;
            }

            // Whole days elapsed: synced three days ago with syncFreq 7 gives 3 >= 7, so false; a
            // future date gives a negative count and also false.
            int numDays = (DateTime.Today - syncDate).Days;

            return (numDays >= syncFreq);
        }
    }
}
