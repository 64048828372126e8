/*
 * Stores wallpaper collections in a SQL table through the DatabaseRepository base. Construction
 * creates the table and then, only when a named system mutex is newly created, raises the table
 * schema to version 3 by comparing against a version number held in ImageGalleryStore. Reads build
 * SELECT strings, some limited to a few columns and sorted through OrderByTerm. Writes use the
 * base helpers or hand-built UPDATE and DELETE statements with quote-escaped values.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataRepository;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Interfaces;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Tables;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;


namespace IXVEVO.Omen.Features.Services.Gallery.Common.Repository
{
    public class WallpapersCollectionRepository : DatabaseRepository<WallpaperCollection>,
                                                  IWallpaperCollectionRepository
    {
        private readonly ITable _table;

        public WallpapersCollectionRepository(bool readOnly, bool testMode = false) : base(
            readOnly, testMode)
        {
            this.LogInfo("#*# WallpapersCollectionRepository Constructor Called");

            _table = new WallpaperCollectionTable();
            CreateTables(new List<ITable> { _table });

            // createNew is true only if this call created the named mutex, so when another holder
            // already has it open, this instance skips the schema upgrade; the mutex is disposed
            // at the end of the block.
            using (Mutex mutex = new Mutex(true, ImageGalleryConstants.WALLPAPER_REPOSITORY_MUTEX_GUID,
                                           out bool createNew))
            {
                if (createNew)
                {
                    UpdateDatabaseSchema();
                }
            }
        }

        private void UpdateDatabaseSchema()
        {
            // The version is read once, so both checks compare against the starting value: from 1
            // both upgrades run, from 2 only the third, from 3 none. Upgrade 3 still runs if
            // upgrade 2 has just failed.
            var version = WallpapersCollectionTableSchemaVersion;
            this.LogInfo(
                $"#*# WallpapersCollectionRepository UpdateDatabaseSchema Called oldVersion = {version}");
            if (version < 2)
            {
                UpgradeVersion_2();
            }

            if (version < 3)
            {
                UpgradeVersion_3();
            }

        }

        private void UpgradeVersion_2()
        {
            try
            {
                this.LogInfo("#*# WallpapersCollectionRepository UpgradeVersion_2 Called");
                var columnToAdds = new List<Tuple<string, Type>>
                                   {
                                       new Tuple<string, Type>("CoverPictureURL", typeof(string))
                                   };
                AddColumnsToTable(columnToAdds, _table);
                // Recorded only after the column is added; the catch sets 1, so a failed add is
                // retried on the next construction.
                WallpapersCollectionTableSchemaVersion = 2;
            }
            catch (Exception e)
            {
                WallpapersCollectionTableSchemaVersion = 1;
                this.LogInfo($"#*# WallpapersCollectionRepository Add Columns CoverPictureURL in _table failed; {e.Message}");
            }
        }

        private void UpgradeVersion_3()
        {
            try
            {
                this.LogInfo("#*# WallpapersCollectionRepository UpgradeVersion_3 Called");

                // Dropping and recreating discards every stored row, and the table comes back
                // empty with the schema from WallpaperCollectionTable.
                DropTable(_table.Name);
                CreateTables(new List<ITable> { _table });
                WallpapersCollectionTableSchemaVersion = 3;
            }
            catch (Exception e)
            {
                // Falling back to 2 makes the next construction repeat this step.
                WallpapersCollectionTableSchemaVersion = 2;
                this.LogInfo($"#*# WallpapersCollectionRepository UpgradeVersion_3 - Recreate _table failed; {e.Message}");
            }
        }


        /// <summary>
        /// Reads and writes go straight to ImageGalleryStore. Because the property is internal
        /// virtual, it can be overridden to supply another version.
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

        /// <summary>
        /// Get Only ID and CoverPicture from all wallpaperCollections
        /// </summary>
        /// <returns></returns>
        public List<WallpaperCollection> GetAllWallpaperCollections()
        {
            string querySelect = $"SELECT ID,CoverPicture from {_table.Name}";
            return GetValue(_table, querySelect);
        }

        public List<WallpaperCollection> GetAllWallpaperCollections(string sortColumn, string sortMethod,
                                                                    bool isThenBy = false)
        {
            // With isThenBy, UpdatedAt DESC breaks ties after the chosen column, for example Name
            // ASC and then the newest first.
            return GetValue(_table,
                                       $"SELECT * from {_table.Name} ORDER BY {OrderByTerm(sortColumn, sortMethod)} " +
                                       (isThenBy == false ? "" : ",UpdatedAt DESC"));
        }

        public List<WallpaperCollection> GetXWallpaperCollections(string sortColumn, string sortMethod, int recordsToFetch=5)

        {
            // Sorting happens first, then at most recordsToFetch rows are returned (five by
            // default).
            return GetValue(_table,
                                       $"SELECT * from {_table.Name} ORDER BY {OrderByTerm(sortColumn, sortMethod)} " +
                                       $"LIMIT {recordsToFetch}");
        }

        public virtual WallpaperCollection GetRandomWallpaperCollectionBeforeTargetTime(DateTime targetDateTime)
        {
            // Rows without updatedat are excluded. The cut-off is the target time in Unix seconds,
            // and the cast to DateTimeOffset treats a Local or Unspecified DateTime as local time.
            // One matching row is picked at random, or null is returned.
            return GetValue(_table,
                                       $"SELECT * from {_table.Name} " +
                                       $"where updatedat is not null and updatedat<{((DateTimeOffset)targetDateTime).ToUnixTimeSeconds()} " +
                                       $"order by random() limit 1").FirstOrDefault();

        }

        public virtual WallpaperCollection GetWallpaperCollectionByID(string id)
        {
            WallpaperCollection entityReturned = null;

            // Only ID and Name are selected, which is all GetCollectionNameByID reads. The first
            // row is returned, or null if no row matches.
            var entityList = GetValue(_table,
                                      $"SELECT ID,Name from {_table.Name} WHERE ID = '{EscapeSqlValue(id)}'");

            if (entityList.Count > 0)
            {
                entityReturned = entityList[0];
            }

            return entityReturned;
        }

        public virtual List<WallpaperCollection> FindWallpaperCollectionByCollectionName(string keyword, string sortColumn= "UpdatedAt", string sortMethod="DESC", bool isThenBy=false)
        {
            // The escaped keyword is wrapped in % for a substring match, with '/' declared as the
            // LIKE escape character. isThenBy appends CreatedAt DESC as a tie-breaker.
            return GetValue(_table, $"SELECT * From {_table.Name} WHERE Name like '%{EscapeSqlValue(keyword)}%' escape '/' " +
                    $"ORDER BY {OrderByTerm(sortColumn, sortMethod)} " +(isThenBy == false ? "" : $",CreatedAt DESC"));
        }


        public bool ShouldDeleteAll()
        {
            return ExecuteNonResultQuery($"DELETE from {_table.Name}");
        }

        /// <summary>
        /// Remove the selected Wallpaper Collection from table 
        /// </summary>
        /// <param name="wallpaperCollectionIds"></param>
        /// <returns></returns>
        public bool Delete(List<String> wallpaperCollectionIds)
        {
            return DeleteItems(_table.Name, wallpaperCollectionIds);
        }


        public bool UpdateWallpaperCollectionById(string wallpaperCollectionId, WallpaperCollection wallpaperCollection)
        {
            // The row is matched by the wallpaperCollectionId argument, not by
            // wallpaperCollection.ID. String fields are quote-escaped, and the three dates are
            // interpolated in their default string form.
            return ExecuteNonResultQuery($"Update {_table.Name} SET Name='{EscapeSqlValue(wallpaperCollection.Name)}', " +
                                         $"Type='{EscapeSqlValue(wallpaperCollection.Type)}', Author='{EscapeSqlValue(wallpaperCollection.Author)}', " +
                                         $"CoverPicture='{EscapeSqlValue(wallpaperCollection.CoverPicture)}', " +
                                         $"{nameof(wallpaperCollection.DeleteDate)}='{wallpaperCollection.DeleteDate}', " +
                                         $"TitleTileColor='{EscapeSqlValue(wallpaperCollection.TitleTileColor)}'," +
                                         $"{nameof(wallpaperCollection.VisibilityStartDate)}='{wallpaperCollection.VisibilityStartDate}'," +
                                         $"{nameof(wallpaperCollection.VisibilityEndDate)}='{wallpaperCollection.VisibilityEndDate}' WHERE {nameof(wallpaperCollection.ID)} = '{EscapeSqlValue(wallpaperCollectionId)}'");

        }

        public WallpaperCollection GetLastChangedTimestamp()
        {
            WallpaperCollection entityReturned = null;

            // Selects only updatedat of the newest row from the table named literally here;
            // returns null when the table is empty.
            var entityList = GetValue(_table,
                                       $"SELECT updatedat FROM WallpaperCollections ORDER BY updatedat DESC LIMIT 1");
            if (entityList.Count > 0)
                entityReturned = entityList[0];

            return entityReturned;
        }

        public virtual string GetCollectionNameByID(string imageCollectionId)
        {
            // An empty ID, or one with no matching row, falls through to the name "GLOBAL".
            if (imageCollectionId != string.Empty)
            {
                WallpaperCollection wallpaperCollection = GetWallpaperCollectionByID(imageCollectionId);
                if (wallpaperCollection != null)
                {
                    return wallpaperCollection.Name;
                }
            }

            return "GLOBAL";
        }

        public virtual int GetAllFeaturedCollectionCount()
        {
            return
                Convert.ToInt32(ExecuteScaler($"SELECT COUNT(ID) from {_table.Name}"));
        }

        public virtual WallpaperCollection GetWallpaperCollectionByImgCollectionID(string imageCollectionId)
        {
            // An empty ID returns null without a query.
            return imageCollectionId == string.Empty ? null : GetWallpaperCollectionByID(imageCollectionId);
        }

        private static string EscapeSqlValue(object value)
        {
            // ToString runs before quotes are doubled, so values that aren't strings can be passed
            // too. Null yields null, which interpolates as empty text.
            return value?.ToString().Replace("'", "''");
        }

        private static string OrderByTerm(string sortColumn, string sortMethod)
        {
            // sortMethod becomes DESC only when it equals DESC after trimming, in any case;
            // anything else, null included, becomes ASC. The trimmed column has its double quotes
            // doubled and is quoted as an identifier, so ("Name ", "desc") gives "Name" DESC.
            string direction = string.Equals(sortMethod?.Trim(), "DESC", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
            return $"\"{sortColumn?.Trim().Replace("\"", "\"\"")}\" {direction}";
        }

    }
}
