/*
 * Declares the WallpapersV2 table, whose columns grow with a schema version taken from
 * ImageGalleryStore.Instance. Columns starts from 24 base columns and then applies each version
 * step that the current version reaches, so the steps add up rather than replace one another. The
 * primary key is ID and there are no unique constraints.
 */
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Tables
{
    public class WallpaperTable : Core.Model.DataRepository.ITable
    {
        public string Name => "WallpapersV2";

        public List<string> UniqueContraints => new List<string>();
        /// <summary>
        /// Read through the store's Instance on every Columns access; it is internal and virtual,
        /// so a subclass within the assembly can supply another version.
        /// </summary>
        internal virtual int WallpaperV2TableSchemaVersion { get => ImageGalleryStore.Instance.WallpaperV2TableSchemaVersion; }

        public Dictionary<string, Type> Columns 
        { 
            get
            {
                // Flags such as IsUserLiked are stored as int columns rather than bool.
                Dictionary<string, Type> columnDictionary = new Dictionary<string, Type>()
                {
                    {"ID", typeof(string) },
                    {"Name", typeof(string)},
                    {"Title", typeof(string)},
                    {"Description", typeof(string)},
                    {"Size", typeof(long)},
                    {"Width", typeof(int)},
                    {"Height", typeof(int)},
                    {"Author", typeof(string)},
                    {"Section", typeof(string)},
                    {"GlobalHost", typeof(string)},
                    {"ChinaHost", typeof(string)},
                    {"ThumbnailUrl", typeof(string)},
                    {"ThumbnailFileHash", typeof(string)},
                    {"WallpaperUrl", typeof(string)},
                    {"WallpaperFileHash", typeof(string)},
                    {"DownloadPath", typeof(string)},
                    {"ImageCollectionId", typeof(string)},
                    {"CreatedAt", typeof(long) },
                    {"UpdatedAt", typeof(long) },
                    {"IsUserLiked", typeof(int) },
                    {"LikeCount", typeof(long) },
                    {"PreviewKey", typeof(string) },
                    {"Status", typeof(string) },
                    {"DownloadPathTemp", typeof(string) },
                };

                // The checks run in ascending order and each uses >=, so version 3 applies steps 2
                // and 3 and gives 26 columns, and version 5 or higher gives 28.
                if (WallpaperV2TableSchemaVersion >= 2)
                {
                    AddColumnsVersion_2(columnDictionary);
                }
                if (WallpaperV2TableSchemaVersion >= 3)
                {
                    AddColumnsVersion_3(columnDictionary);
                }
                if (WallpaperV2TableSchemaVersion >= 4)
                {
                    AddColumnsVersion_4(columnDictionary);
                }
                if (WallpaperV2TableSchemaVersion >= 5)
                {
                    AddColumnsVersion_5(columnDictionary);
                }
                return columnDictionary;
            }
        }

        /// <summary>
        /// TryAdd leaves an existing entry untouched instead of throwing, so a step whose name is
        /// already present keeps the earlier type.
        /// </summary>
        private void AddColumnsVersion_2(Dictionary<string, Type> columnDictionary)
        {
            columnDictionary.TryAdd("GameNameKey", typeof(string));
        }

        private void AddColumnsVersion_3(Dictionary<string, Type> columnDictionary)
        {
            columnDictionary.TryAdd("IsUserClicked", typeof(int));
        }

        private void AddColumnsVersion_4(Dictionary<string, Type> columnDictionary)
        {
            columnDictionary.TryAdd("AvatarName", typeof(string));
        }

        /// <summary>
        /// Step 5 adds the IsAnonymousUserLike flag as an int column.
        /// </summary>
        private void AddColumnsVersion_5(Dictionary<string, Type> columnDictionary)
        {
            columnDictionary.TryAdd("IsAnonymousUserLike", typeof(int));
        }

        public List<string> PrimaryKeyNames => new List<string>() { "ID" };
    }
}
