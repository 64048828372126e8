/*
 * Stores wallpaper records in the Wallpapers SQL table through the base DatabaseRepository. It
 * offers lookups by ID, section, status or image collection, and targeted column updates for
 * download paths, status, like flags and like counts. Every constructor leads into the (readOnly,
 * testMode) one, which creates the table and then runs UpdateDatabaseSchema. Outside test mode,
 * when ImageGalleryStore reports a positive schema version, that step drops the table and records
 * -1, so later constructions skip the drop. Queries are built as text: values inside single quotes
 * go through EscapeSqlText, IDs inside double quotes go through EscapeSqlQuoted, and ID lists are
 * joined into an IN ('a','b') clause.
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
using System.Linq;

namespace IXVEVO.Omen.ImageGalleryCommonLib.Repository
{

    public class WallpapersRepository : DatabaseRepository<Wallpaper>, IWallpaperRepository
    {
        /// <summary>
        /// Table definition used by every query; CreateTables receives it in the main constructor.
        /// </summary>
        public ITable Table { get; }
        /// <summary>
        /// Kept so UpdateDatabaseSchema can skip the drop in test mode.
        /// </summary>
        private readonly bool _testMode;

        public WallpapersRepository(bool readOnly, bool testMode) : base(readOnly, testMode)
        {
            _tableName = "Wallpapers";
            this.LogInfo($"#*# WallpapersRepository Constructor Called readOnly = {readOnly} testMode = {testMode}");
            _testMode = testMode;
            Table = new WallpaperTable();
            CreateTables(new List<ITable> { Table });
            // Runs after CreateTables, so the drop inside it acts on a table that has just been
            // made sure to exist.
            UpdateDatabaseSchema();
        }

        /// <summary>
        /// Chains to the main constructor, so this log line appears after that constructor's log
        /// line.
        /// </summary>
        public WallpapersRepository(bool readOnly) : this(readOnly, false)
        {
            this.LogInfo($"#*# WallpapersRepository Constructor Called readOnly = {readOnly}");
        }

        private readonly string _tableName = "Wallpapers";

        /// <summary>
        /// Defaults to read-only and non-test mode through the chained constructors.
        /// </summary>
        public WallpapersRepository() : this(true, false)
        {
            this.LogInfo("#*# WallpapersRepository Constructor Called");
        }

        /// <summary>
        /// Doubles single quotes for use inside '...' literals; null input returns null.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Doubles double quotes for IDs written as "..."; null input returns null.
        /// </summary>
        private static string EscapeSqlQuoted(string value)
        {
            return value?.Replace("\"", "\"\"");
        }

        /// <summary>
        /// Escapes each ID and joins them with ','; callers add the outer quotes. For example, [a,
        /// b] becomes a','b, and the query reads IN ('a','b'). An empty list gives IN (''), and a
        /// null list makes Select throw ArgumentNullException.
        /// </summary>
        private static string JoinSqlTextList(List<string> values)
        {
            return string.Join("','", values.Select(EscapeSqlText));
        }

        private void UpdateDatabaseSchema()
        {
            var imageGalleryStore = new ImageGalleryStore();
            var oldVersion = imageGalleryStore.WallpaperTableSchemaVersion;
            // Compared with the whole exception message to recognise a missing table, so it has to
            // match the provider's text exactly, including the CRLF.
            var noTableMessage = "SQL logic error\r\nno such table: " + _tableName;
            this.LogInfo($"#*# WallpapersRepository UpdateDatabaseSchema Called oldVersion = {oldVersion}");

            // Test mode never drops the table. A stored version of 0 or -1 also skips this block,
            // so a drop that succeeded is not repeated.
            if (oldVersion > 0 && !_testMode)
            {
                try
                {
                    var wallpaperV2SchemaVersion = 1;
                    if (DropTable(_tableName))
                    {
                        imageGalleryStore.WallpaperTableSchemaVersion = -1;
                    }
                    // The V2 version is set to 1 whenever DropTable returns without throwing, even
                    // if it returned false.
                    imageGalleryStore.WallpaperV2TableSchemaVersion = wallpaperV2SchemaVersion;
                }
                catch (Exception ex)
                {
                    this.LogError("#*# Exception while deleting Wallpapers Table. Exception: " + ex.ToString());

                    // if we missing the table, it's okay, the system is in a invalid state where we have already deleted the table
                    // and the ImageGalleryStore is not saying that. Below line will repair the ImageGalleryStore
                    if (ex.Message == noTableMessage)
                    {
                        imageGalleryStore.WallpaperTableSchemaVersion = -1;
                    }
                    this.LogError($"#*# Exception while deleting Wallpapers Table. WallpaperTableSchemaVersion : {imageGalleryStore.WallpaperTableSchemaVersion}");
                }
            }
        }

        public bool AddWallpaper(Wallpaper wallpaper)
        {
            return InsertValues(Table.Name, new List<Wallpaper> { wallpaper });
        }

        public bool AddWallpapers(List<Wallpaper> wallpapers)
        {
            return InsertValues(Table.Name, wallpapers);
        }

        public virtual List<Wallpaper> GetAllWallpapers()
        {
            return GetValue(Table, $"SELECT * from {Table.Name} ORDER BY CreatedAt DESC");
        }
        public virtual List<Wallpaper> GetAllWallpapersLikeCount()
        {
            // Only ID, LikeCount, Author and IsUserLiked are selected, so the other properties
            // stay at their defaults. This is the source for GetWallpapersLikeCountDictionary.
            return GetValue(Table, $"SELECT ID,LikeCount,Author,IsUserLiked from {Table.Name} ORDER BY CreatedAt DESC");
        }
        public virtual List<Wallpaper> GetAllWallpapersByStatus(string status)
        {
            return GetValue(Table, $"SELECT * from {Table.Name} WHERE Status = '{EscapeSqlText(status)}' ORDER BY CreatedAt DESC");
        }
        public virtual List<Wallpaper> GetAllWallpapersBySection(string sortColumn = "CreatedAt", string sortMethod = "ASC", string section = "GLOBAL")
        {
            // With every default the query is WHERE Section = 'GLOBAL' ORDER BY CreatedAt ASC.
            // sortColumn and sortMethod are inserted word for word.
            return GetValue(Table, $"SELECT * from {Table.Name} WHERE Section = '{EscapeSqlText(section)}' ORDER BY {sortColumn} {sortMethod}");
        }
        public virtual List<Wallpaper> GetXWallpapersBySection(string sortColumn = "CreatedAt", string sortMethod = "ASC", int recordsToFetch = 5, string section = "GLOBAL")
        {
            // Same as the section query, with recordsToFetch appended as LIMIT, which is 5 by
            // default.
            return GetValue(Table, $"SELECT * from {Table.Name} where Section = '{EscapeSqlText(section)}' ORDER BY {sortColumn} {sortMethod} {$"LIMIT {recordsToFetch}"}");
        }

        public virtual int GetWallpapersCountBySection(string section = "GLOBAL")
        {
            // Counts the rows in the section whose ImageCollectionId is not null.
            return Convert.ToInt32(ExecuteScaler($"SELECT COUNT(ImageCollectionId) from {Table.Name} where Section = '{EscapeSqlText(section)}' "));
        }

        public virtual bool IsDataAvailable(string section = "GLOBAL")
        {
            // Counts every row in the table, so any stored wallpaper makes this true.
            var count = Convert.ToInt32(ExecuteScaler($"SELECT COUNT(*) from {Table.Name}"));
            if (count > 0)
            {
                return true;
            }

            return false;
        }

        public virtual Wallpaper GetWallpaperByID(string id)
        {
            Wallpaper wallpaper = null;
            // Returns the first row with this ID, or null when none matches.
            List<Wallpaper> wallpapers = GetValue(Table, $"SELECT * from {Table.Name} WHERE ID = '{EscapeSqlText(id)}'");
            if (wallpapers.Count > 0)
            {
                wallpaper = wallpapers[0];
            }

            return wallpaper;
        }


        public virtual List<Wallpaper> GetWallpaperByIDList(List<string> idList)
        {
            // IDs that are not found are simply missing from the result. A repeated ID in idList
            // does not repeat the row, because IN only tests membership.
            return GetValue(Table, $"SELECT * from {Table.Name} WHERE ID IN ('{JoinSqlTextList(idList)}')");
        }
        public virtual List<Wallpaper> GetWallpaperByIDListV3(List<string> idList)
        {
            return GetValue(Table, $"SELECT * from {Table.Name} WHERE ID IN ('{JoinSqlTextList(idList)}')");
        }
        public bool ShouldDeleteAll()
        {
            // Removes every row but keeps the table.
            return ExecuteNonResultQuery($"DELETE from {Table.Name}");
        }

        public bool Delete(List<string> wallpaperIds)
        {
            return DeleteItems(Table.Name, wallpaperIds);
        }

        public bool UpdateDownloadPathByWallpaperId(string wallpaperId, string downloadPath = "")
        {
            // The default empty downloadPath clears the path, which also drops the wallpaper from
            // GetDownloadedWallpapers.
            return ExecuteNonResultQuery($"Update {Table.Name} SET DownloadPath='{EscapeSqlText(downloadPath)}' WHERE ID = \"{EscapeSqlQuoted(wallpaperId)}\"");
        }

        public bool UpdateDownloadPathByWallpaperIdList(List<string> wallpaperIdList, string downloadPath = "")
        {
            return ExecuteNonResultQuery($"Update {Table.Name} SET DownloadPath='{EscapeSqlText(downloadPath)}' WHERE ID IN ('{JoinSqlTextList(wallpaperIdList)}')");
        }

        public Wallpaper GetLastChangedTimestamp()
        {
            Wallpaper wallpaper = null;
            List<Wallpaper> wallpapers = GetValue(Table, $"SELECT UpdatedAt FROM {Table.Name} ORDER BY UpdatedAt DESC LIMIT 1");
            if (wallpapers.Count > 0)
            {
                wallpaper = wallpapers[0];
            }

            return wallpaper;
        }

        public List<Wallpaper> GetAllWallpapersByImageCollectionID(string imageCollectionID, string sortColumn, string sortMethod = "ASC")
        {
            return GetValue(Table, $"SELECT * from {Table.Name} where ImageCollectionId='{EscapeSqlText(imageCollectionID)}' ORDER BY {sortColumn} {sortMethod}");
        }

        public List<Wallpaper> GetCollectionCoverPicture()
        {
            // The subquery reads the WallpaperCollections table by its literal name and returns
            // the wallpapers whose IDs are used as collection cover pictures.
            return GetValue(Table, $"SELECT * from {Table.Name} where ID in (SELECT CoverPicture from WallpaperCollections)");
        }
        public List<Wallpaper> GetDownloadedWallpapers()
        {
            // Rows with an empty DownloadPath are excluded. Under SQL comparison rules, rows where
            // it is NULL are excluded as well.
            return GetValue(Table, $"SELECT * from {Table.Name} where DownloadPath !=''");
        }

        public bool HasUserLikedAndUpdateCount(string wallpaperId, bool isUserLiked, long likeCount)
        {

            // The flag is written as 1 or 0. likeCount goes in as a quoted literal in the same
            // statement, so both columns change together.
            var userLiked = isUserLiked ? 1 : 0;
            return ExecuteNonResultQuery(
                $"Update {Table.Name} SET {"IsUserLiked"}={userLiked} , {"LikeCount"}='{likeCount}' WHERE {"ID"} = \"{EscapeSqlQuoted(wallpaperId)}\"");
        }
        public bool UpdateUserLike(List<string> wallpaperIdList, bool isUserLiked)
        {
            var userLiked = isUserLiked ? 1 : 0;
            // Sets the same flag value on every row whose ID is in the list.
            return ExecuteNonResultQuery($"Update {Table.Name} SET {"IsUserLiked"}={userLiked}  WHERE {"ID"} IN ('{JoinSqlTextList(wallpaperIdList)}')");
        }
        public bool UpdateAllUserLike()
        {
            var userLiked = 0;
            // There is no WHERE clause, so the flag is cleared on every row in the table.
            return ExecuteNonResultQuery($"Update {Table.Name} SET {"IsUserLiked"}={userLiked}");
        }

        public bool UpdateLikeCount(string wallpaperId, long likeCount)
        {
            return ExecuteNonResultQuery(
                $"Update {Table.Name} SET {"LikeCount"}='{likeCount}'  WHERE {"ID"} = \"{EscapeSqlQuoted(wallpaperId)}\"");
        }

        public bool UpdateImageDynamicContent(string wallpaperId, long likeCount, string author)
        {
            return ExecuteNonResultQuery(
                $"Update {Table.Name} SET {"LikeCount"}='{likeCount}' , {"Author"}='{EscapeSqlText(author)}'  WHERE {"ID"} = \"{EscapeSqlQuoted(wallpaperId)}\"");
        }

        public bool UpdateStatus(string wallpaperId, string status, string downloadPathTemp)
        {
            // Status and the temporary download path are always written together; pass the current
            // temporary path to keep it.
            return ExecuteNonResultQuery($"Update {Table.Name} SET Status='{EscapeSqlText(status)}', DownloadPathTemp='{EscapeSqlText(downloadPathTemp)}'  WHERE ID = \"{EscapeSqlQuoted(wallpaperId)}\"");
        }

        public bool UpdateStatusForIDList(List<string> wallpaperIdList, string status, string downloadPathTemp)
        {
            return ExecuteNonResultQuery($"Update {Table.Name} SET Status='{EscapeSqlText(status)}', DownloadPathTemp='{EscapeSqlText(downloadPathTemp)}'  WHERE ID IN ('{JoinSqlTextList(wallpaperIdList)}')");
        }

        public virtual Dictionary<string, Wallpaper> GetWallpaperDictionary()
        {
            var wallpapers = GetAllWallpapers();
            var ret = new Dictionary<string, Wallpaper>();
            foreach (var item in wallpapers)
            {
                // Dictionary.Add throws ArgumentException if two rows share an ID, so this depends
                // on IDs being unique in the table.
                ret.Add(item.ID, item);
            }
            return ret;
        }

        public virtual Dictionary<string, Wallpaper> GetWallpapersLikeCountDictionary()
        {
            // The entries come from the four-column query, so each one carries only ID, LikeCount,
            // Author and IsUserLiked.
            var wallpapers = GetAllWallpapersLikeCount();
            var ret = new Dictionary<string, Wallpaper>();
            foreach (var item in wallpapers)
            {
                ret.Add(item.ID, item);
            }
            return ret;
        }
    }
}
