/*
 * Manages the wallpaper collection table through the SQL base repository. The constructor creates
 * the table and then runs schema migrations, but only when this caller is the one that created a
 * named system mutex. Migration progress is kept as a schema version in ImageGalleryStore. Each
 * step runs only when the stored version is below its target, and it writes the new version on
 * success or the previous one on failure. IDs and text fields go through the two escape helpers
 * before they are placed inside quoted SQL literals.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataRepository;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using IXVEVO.Omen.ImageGalleryCommonLib.Models;
using IXVEVO.Omen.ImageGalleryCommonLib.Repository.Interfaces;
using IXVEVO.Omen.ImageGalleryCommonLib.Repository.Tables;
using IXVEVO.Omen.ImageGalleryCommonLib.Utility;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;

namespace IXVEVO.Omen.ImageGalleryCommonLib.Repository
{
    public class WallpapersCollectionRepository : DatabaseRepository<WallpaperCollection>, IWallpaperCollectionRepository
    {
        private readonly ITable _table;

        public WallpapersCollectionRepository(bool readOnly, bool testMode = false) : base(readOnly, testMode)
        {
            this.LogInfo("#*# WallpapersCollectionRepository Constructor Called");
            _table = new WallpaperCollectionTable();
            CreateTables(new List<ITable> { _table });

            // createdNew is true only for the caller that created the named mutex, so the
            // migration is skipped when another process already has it open. Leaving the using
            // block disposes the handle.
            using (Mutex schemaMigrationLock = new Mutex(true, ImageGalleryConstants.WALLPAPER_REPOSITORY_MUTEX_GUID, out var namedMutex))
            {
                if (namedMutex)
                {
                    UpdateDatabaseSchema();
                }
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' literal, for example it's
        /// becomes it''s. Null input returns null.
        /// </summary>
        private static string EscapeSqlText(object value)
        {
            return value?.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Doubles each double quote, for values placed between double quotes, such as the ID in
        /// UpdateWallpaperCollectionById. Null input returns null.
        /// </summary>
        private static string EscapeSqlQuoted(object value)
        {
            return value?.ToString().Replace("\"", "\"\"");
        }

        private void UpdateDatabaseSchema()
        {
            var oldVersion = WallpapersCollectionTableSchemaVersion;
            this.LogInfo($"#*# WallpapersCollectionRepository UpdateDatabaseSchema Called oldVersion = {oldVersion}");

            // The steps are separate ifs, not else-ifs. A store at version 1 runs step 2 and then
            // step 3, and a store at version 2 runs only step 3.
            if (oldVersion < 2) // version 2 upgradation needed 
            {
                UpgradeVersion_2();
            }
            if (oldVersion < 3)
            {
                UpgradeVersion_3(); // version upgradation needed
            }
        }

        private void UpgradeVersion_2()
        {
            try
            {
                this.LogInfo("#*# WallpapersCollectionRepository UpgradeVersion_2 Called");
                // AddColumnsToTable takes (column name, CLR type) pairs; here there is one string
                // column.
                var alterTable = new List<Tuple<string, Type>>
                {
                    new Tuple<string, Type>("CoverPictureURL", typeof(string)),
                }; 
                AddColumnsToTable(alterTable, _table);
                WallpapersCollectionTableSchemaVersion = 2;
               
            }
            catch (Exception ex)
            {
                // Writing version 1 makes the next construction that wins the mutex retry this
                // step. oldVersion was read earlier, so step 3 still runs in this same call.
                WallpapersCollectionTableSchemaVersion = 1;
                this.LogInfo($"#*# WallpapersCollectionRepository Add Columns CoverPictureURL in _table failed; {ex.Message}");
            }

        }


        [ExcludeFromCodeCoverage]
        private void UpgradeVersion_3()
        {
            try
            {
                
                this.LogInfo("#*# WallpapersCollectionRepository UpgradeVersion_3 Called");
                // Dropping and recreating the table from _table's definition discards every row it
                // held.
                DropTable(_table.Name);
                CreateTables(new List<ITable> { _table });
                WallpapersCollectionTableSchemaVersion = 3;
            }
            catch (Exception ex)
            {
                // Writing version 2 means only the recreate step is retried on a later
                // construction.
                WallpapersCollectionTableSchemaVersion = 2;
                this.LogInfo($"#*# WallpapersCollectionRepository UpgradeVersion_3 - Recreate _table failed; {ex.Message}");

            }

        }

        /// <summary>
        /// Reads and writes go straight to a static property of ImageGalleryStore, so every
        /// instance in the process sees the same version.
        /// </summary>
        internal virtual int WallpapersCollectionTableSchemaVersion
        {
            get => ImageGalleryStore.WallpapersCollectionTableSchemaVersion;
            set => ImageGalleryStore.WallpapersCollectionTableSchemaVersion = value;
        }

        public bool AddWallpaperCollection(WallpaperCollection wallpaperCollection)
        {
            return InsertValues(_table.Name, new List<WallpaperCollection> { wallpaperCollection });
        }

        public bool AddWallpaperCollections(List<WallpaperCollection> wallpaperCollections)
        {
            return InsertValues(_table.Name, wallpaperCollections);
        }

        public List<WallpaperCollection> GetAllWallpaperCollections()
        {
            // Only ID and CoverPicture are selected, so the other properties of the returned items
            // stay at their defaults.
            return GetValue(_table, $"SELECT ID,CoverPicture from {_table.Name}");
        }
        public List<WallpaperCollection> GetAllWallpaperCollections(string sortColumn, string sortMethod)
        {
            return GetValue(_table, $"SELECT * from {_table.Name} ORDER BY {sortColumn} {sortMethod}");
        }

        public List<WallpaperCollection> GetXWallpaperCollections(string sortColumn, string sortMethod, int recordsToFetch = 5)
        {
            // sortColumn and sortMethod are inserted word for word as the ORDER BY terms, and
            // recordsToFetch becomes the LIMIT. For example, with Name, ASC and the default count
            // the query ends in ORDER BY Name ASC LIMIT 5.
            return GetValue(_table, $"SELECT * from {_table.Name} ORDER BY {sortColumn} {sortMethod} {$"LIMIT {recordsToFetch}"}");
        }

        public virtual WallpaperCollection GetWallpaperCollectionByID(string id)
        {
            WallpaperCollection collection = null;
            // Only ID and Name are selected. The first match is returned, or null when no row has
            // this ID.
            var collections = GetValue(_table, $"SELECT ID,Name from {_table.Name} WHERE ID = '{EscapeSqlText(id)}'");
            if (collections.Count > 0)
            {
                collection = collections[0];
            }

            return collection;
        }

        public bool ShouldDeleteAll()
        {
            // Removes every row but keeps the table, unlike the drop used in UpgradeVersion_3.
            return ExecuteNonResultQuery($"DELETE from {_table.Name}");
        }

        public bool Delete(List<string> wallpaperCollectionIds)
        {
            return DeleteItems(_table.Name, wallpaperCollectionIds);
        }

        public bool UpdateWallpaperCollectionById(string wallpaperCollectionId, WallpaperCollection wallpaperCollection)
        {
            // Overwrites the editable columns of the row whose ID is wallpaperCollectionId, using
            // values from the passed object; that object's own ID is not used. Text fields are
            // escaped, the three dates are written as string interpolation formats them, and the
            // ID goes inside double quotes.
            return ExecuteNonResultQuery($"Update {_table.Name} SET Name='{EscapeSqlText(wallpaperCollection.Name)}', Type='{EscapeSqlText(wallpaperCollection.Type)}', Author='{EscapeSqlText(wallpaperCollection.Author)}', "
                + $"CoverPicture='{EscapeSqlText(wallpaperCollection.CoverPicture)}', {"DeleteDate"}='{wallpaperCollection.DeleteDate}', TitleTileColor='{EscapeSqlText(wallpaperCollection.TitleTileColor)}',"
                + $"{"VisibilityStartDate"}='{wallpaperCollection.VisibilityStartDate}',"
                + $"{"VisibilityEndDate"}='{wallpaperCollection.VisibilityEndDate}' WHERE {"ID"} = \"{EscapeSqlQuoted(wallpaperCollectionId)}\"");
        }

        public WallpaperCollection GetLastChangedTimestamp()
        {
            WallpaperCollection wallpaperCollection = null;
            // Reads only updatedat from the newest row. Null is returned when the table is empty.
            // The table name is written literally here instead of coming from _table.Name.
            List<WallpaperCollection> wallpaperCollections = GetValue(_table, "SELECT updatedat FROM WallpaperCollections ORDER BY updatedat DESC LIMIT 1");
            if (wallpaperCollections.Count > 0)
            {
                wallpaperCollection = wallpaperCollections[0];
            }

            return wallpaperCollection;
        }

        public virtual string GetCollectionNameByID(string imageCollectionId)
        {
            // An empty ID maps to GLOBAL without a query, and any other ID goes through the ID
            // lookup.
            if (imageCollectionId == string.Empty)
                return "GLOBAL";

            return GetWallpaperCollectionByID(imageCollectionId).Name;
        }

        public virtual int GetAllFeaturedCollectionCount()
        {
            // COUNT(ID) counts the rows whose ID is not null. An empty table gives 0 after the
            // conversion to int.
            return Convert.ToInt32(ExecuteScaler($"SELECT COUNT(ID) from {_table.Name}"));
        }

        public virtual WallpaperCollection GetWallpaperCollectionByImgCollectionID(string imageCollectionId)
        {
            // An empty ID returns null without touching the database, while GetCollectionNameByID
            // maps the same input to GLOBAL.
            return imageCollectionId == string.Empty ? null : GetWallpaperCollectionByID(imageCollectionId);

        }
    }
}
