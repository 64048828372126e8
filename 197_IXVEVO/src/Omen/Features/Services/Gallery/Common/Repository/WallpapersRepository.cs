/*
 * Keeps wallpaper rows in a database table and answers queries over them, with each wallpaper's
 * tags held in the tag-info repository's table. Construction creates the table and then runs a
 * chain of schema upgrades. The chain's progress is held in version numbers on ImageGalleryStore,
 * and each upgrade adds one column and advances the version only when it succeeds. Queries are
 * built as SQL text: string values pass through quote-doubling helpers, and sort columns and
 * directions are checked by SortTerms before they reach an ORDER BY. Most reads load rows with the
 * base GetValue and then call FillTagInfo to attach tags, and writes return the bool from the base
 * execution methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DataRepositoryCommon = IXVEVO.Omen.Core.Model.DataRepository;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Tables;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Interfaces;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Repository
{
    public class WallpapersRepository : DataRepositoryCommon.Repository.DatabaseRepository<Wallpaper>, IWallpaperRepository
    {
        /// <summary>
        /// When true, UpdateDatabaseSchema does not try to drop the older table; the column
        /// upgrades still run.
        /// </summary>
        private readonly bool _testMode;
        /// <summary>
        /// Name of the older table that UpdateDatabaseSchema drops, and the name inside the "no
        /// such table" message it compares against.
        /// </summary>
        private readonly string _tableName = "Wallpapers";

        /// <summary>
        /// Set once in the constructor; its Name and Columns feed every query, and its column keys
        /// are the list SortTerms checks sort columns against.
        /// </summary>
        public DataRepositoryCommon.ITable Table { get; }

        /// <summary>
        /// Reads TagInfoRepository.Current.Value on every access instead of holding its own field,
        /// so each call reaches whatever that property currently returns.
        /// </summary>
        public TagInfoRepository TagInfoRepository
        {
            get
            {
                return TagInfoRepository.Current.Value;
            }
        }

        /// <summary>
        /// One slot, so at most one GetAllWallpapersBySectionAsync query runs at a time; no other
        /// method waits on it.
        /// </summary>
        private readonly SemaphoreSlim _semaphoreSlimLockObject = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Order matters here: _testMode must be stored before UpdateDatabaseSchema reads it, and
        /// Table must exist before CreateTables and before the upgrade methods add columns to it.
        /// </summary>
        public WallpapersRepository(bool readOnly, bool testMode) : base(readOnly, testMode)
        {
            this.LogInfo($"#*# WallpapersRepository Constructor Called readOnly = {readOnly} testMode = {testMode}");

            _testMode = testMode;

            Table = new WallpaperTable();

            // The table is created first because every upgrade step calls AddColumnsToTable on it.
            CreateTables(new List<DataRepositoryCommon.ITable>() { Table });
            UpdateDatabaseSchema();
        }

        /// <summary>
        /// Defaults testMode to false; this log line runs only after the chained constructor has
        /// already finished the schema upgrade.
        /// </summary>
        public WallpapersRepository(bool readOnly) : this(readOnly, false)
        {
            this.LogInfo($"#*# WallpapersRepository Constructor Called readOnly = {readOnly}");
        }

        /// <summary>
        /// Opens the repository read-only and outside test mode.
        /// </summary>
        public WallpapersRepository() : this(true, false)
        {
            this.LogInfo($"#*# WallpapersRepository Constructor Called");
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a single-quoted SQL literal, e.g.
        /// O'Neil becomes O''Neil. A null input returns null, and string concatenation then turns
        /// it into an empty literal ''.
        /// </summary>
        private static string EscapeSqlString(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Doubles double quotes for values placed inside "..." in the update statements, e.g. a"b
        /// becomes a""b; null passes through as null.
        /// </summary>
        private static string EscapeSqlDoubleQuoted(string value)
        {
            return value?.Replace("\"", "\"\"");
        }

        /// <summary>
        /// Builds the ORDER BY term from a caller's column and direction. The column must match,
        /// ignoring case, a key of Table.Columns or of extraColumns, and the direction must be ASC
        /// or DESC in any case; otherwise ArgumentException is thrown. The inputs are returned with
        /// their case unchanged, e.g. ("createdat", "desc") gives "createdat desc".
        /// </summary>
        private string SortTerms(string sortColumn, string sortMethod, IEnumerable<string> extraColumns = null)
        {
            var columns = Table.Columns.Select(c => c.Key);
            if (extraColumns != null)
            {
                columns = columns.Concat(extraColumns);
            }
            // A null sortColumn matches no non-null key, so it throws here as well.
            if (!columns.Any(c => string.Equals(c, sortColumn, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ArgumentException($"Unknown sort column '{sortColumn}'.", nameof(sortColumn));
            }
            if (!string.Equals(sortMethod, "ASC", StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(sortMethod, "DESC", StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException($"Unknown sort method '{sortMethod}'.", nameof(sortMethod));
            }
            return sortColumn + " " + sortMethod;
        }

        /// <summary>
        /// Two counters drive this. A WallpaperTableSchemaVersion above 0 makes it drop the older
        /// table outside test mode. The WallpaperV2TableSchemaVersion then runs a chain in which
        /// each test rereads the value, relying on the write made by the upgrade method's own
        /// ImageGalleryStore to be visible here. A successful step moves the value into the next
        /// test, so a store at 1 runs steps 2 through 5 in one pass, and a store at 3 runs only
        /// steps 4 and 5. A failed step writes back its previous number, so the later tests fail
        /// and the next construction retries from there.
        /// </summary>
        private void UpdateDatabaseSchema()
        {
            ImageGalleryStore store = new ImageGalleryStore();
            int oldVersion = store.WallpaperTableSchemaVersion;
            // Only an exception whose message equals this text exactly is treated as the table
            // already being gone.
            var errorMsg = $"SQL logic error\r\nno such table: {_tableName}";
            this.LogInfo($"#*# WallpapersRepository UpdateDatabaseSchema Called oldVersion = {oldVersion}");
            // The drop is attempted on every construction while the old version stays above 0.
            if (oldVersion > 0 && !_testMode)
            {
                try
                {
                    // Only a true result from DropTable clears the old version to -1. A false
                    // result leaves it above 0, so the drop is tried again the next time the
                    // repository is built.
                    if (DropTable(_tableName))
                    {
                        store.WallpaperTableSchemaVersion = -1;
                    }
                    // Set whenever the drop does not throw, which makes the "< 2" test below run
                    // UpgradeVersion_2.
                    store.WallpaperV2TableSchemaVersion = 1;
                }
                catch (Exception e)
                {
                    this.LogError($"#*# Exception while deleting Wallpapers Table. Exception: " + e.ToString());
                    // A "no such table" failure also marks the old table as handled. Any other
                    // failure leaves both counters unchanged.
                    if (e.Message == errorMsg)
                    {
                        store.WallpaperTableSchemaVersion = -1;
                    }
                    this.LogError($"#*# Exception while deleting Wallpapers Table. WallpaperTableSchemaVersion : {store.WallpaperTableSchemaVersion}");
                }
            }
            // "< 2" also covers 0 and negative values, so a store that never reached the drop
            // branch still starts the chain here. The later steps test for exact equality.
            if (store.WallpaperV2TableSchemaVersion < 2)
            {
                UpgradeVersion_2();
            }
            if (store.WallpaperV2TableSchemaVersion == 2)
            {
                UpgradeVersion_3();
            }
            if (store.WallpaperV2TableSchemaVersion == 3)
            {
                UpgradeVersion_4();
            }
            if (store.WallpaperV2TableSchemaVersion == 4)
            {
                UpgradeVersion_5();
            }
        }

        /// <summary>
        /// Adds the game-name-key string column, empties the artwork-collection and V4 dynamic
        /// last-evaluated keys, and records version 2. Any exception, including one from the store
        /// writes, resets the version to 1, which stops the rest of the chain for this run.
        /// </summary>
        private void UpgradeVersion_2()
        {
            var store = new ImageGalleryStore();
            try
            {
                this.LogInfo($"#*# WallpapersRepository UpgradeVersion_2 Called");
                IList<Tuple<string, Type>> columnList = new List<Tuple<string, Type>>
                    {
                        Tuple.Create(DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_GAME_NAMEKEY, typeof(string))
                    };
                base.AddColumnsToTable(columnList, Table);
                store.ArtworkCollectionLastEvaluatedKey = string.Empty;
                store.DynamicLastEvaluatedKey_V4 = string.Empty;
                store.WallpaperV2TableSchemaVersion = 2;
            }
            catch (Exception ex)
            {
                store.WallpaperV2TableSchemaVersion = 1;
                this.LogInfo($"#*# WallpapersCollectionRepository Add Columns GameNameKey in Table failed; " + ex.Message);
            }
        }

        /// <summary>
        /// Adds the user-clicked int column and empties the same two keys as step 2 before
        /// recording version 3. A failure writes 2, so the "== 3" test in UpdateDatabaseSchema does
        /// not pass.
        /// </summary>
        private void UpgradeVersion_3()
        {
            var store = new ImageGalleryStore();
            try
            {
                this.LogInfo($"#*# WallpapersRepository UpgradeVersion_3 Called");
                IList<Tuple<string, Type>> columnList = new List<Tuple<string, Type>>
                    {
                        Tuple.Create(DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_USER_CLICKED, typeof(int))
                    };
                base.AddColumnsToTable(columnList, Table);
                store.ArtworkCollectionLastEvaluatedKey = string.Empty;
                store.DynamicLastEvaluatedKey_V4 = string.Empty;
                store.WallpaperV2TableSchemaVersion = 3;
            }
            catch (Exception ex)
            {
                store.WallpaperV2TableSchemaVersion = 2;
                this.LogInfo($"#*# WallpapersCollectionRepository Add Columns IsUserClicked in Table failed; " + ex.Message);
            }
        }

        /// <summary>
        /// Adds the avatar-name string column. Unlike steps 2 and 3, it fills any empty collection
        /// keys from the local rows through SetLastEvaluatedKey instead of emptying the artwork
        /// key, and it empties only the V4 dynamic key. A failure writes 3.
        /// </summary>
        public virtual void UpgradeVersion_4()
        {
            var store = new ImageGalleryStore();
            try
            {
                this.LogInfo($"#*# WallpapersRepository UpgradeVersion_4 Called");
                IList<Tuple<string, Type>> columnList = new List<Tuple<string, Type>>
                    {
                        Tuple.Create(DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_AVATAR_NAME, typeof(string))
                    };
                base.AddColumnsToTable(columnList, Table);
                // This queries the table, so it depends on Table and the earlier columns already
                // being in place. An exception here also reaches the catch and writes 3.
                this.SetLastEvaluatedKey(store);

                store.DynamicLastEvaluatedKey_V4 = string.Empty;
                store.WallpaperV2TableSchemaVersion = 4;
            }
            catch (Exception ex)
            {
                store.WallpaperV2TableSchemaVersion = 3;
                this.LogInfo($"#*# WallpapersCollectionRepository Add Columns AvatarName in Table failed; " + ex.Message);
            }
        }

        /// <summary>
        /// Adds the anonymous-user-like int column with the same key handling as step 4; a failure
        /// writes 4. UpdateAvatarName and HasAnonymousUserLikedAndUpdateCount rely on the columns
        /// from steps 4 and 5.
        /// </summary>
        public virtual void UpgradeVersion_5()
        {
            var store = new ImageGalleryStore();
            try
            {
                this.LogInfo($"#*# WallpapersRepository UpgradeVersion_5 Called");
                IList<Tuple<string, Type>> columnList = new List<Tuple<string, Type>>
                    {
                        Tuple.Create(DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_ANONYMOUS_USER_LIKE, typeof(int))
                    };
                base.AddColumnsToTable(columnList, Table);
                this.SetLastEvaluatedKey(store);

                store.DynamicLastEvaluatedKey_V4 = string.Empty;
                store.WallpaperV2TableSchemaVersion = 5;
            }
            catch (Exception ex)
            {
                store.WallpaperV2TableSchemaVersion = 4;
                this.LogInfo($"#*# Name Add Columns IsAnonymousUserLike in Table failed; " + ex.Message);
            }
        }

        /// <summary>
        /// Makes one TagInfo per tag, each carrying the wallpaper's ID; three tags give three tag
        /// rows, and no tags give an empty list. Tags must not be null, because the foreach would
        /// throw. The tags are written before the wallpaper row.
        /// </summary>
        public bool AddWallpaper(Wallpaper wallpaper)
        {
            List<TagInfo> tagList = new List<TagInfo>();

            foreach (var tag in wallpaper.Tags)
            {
                tagList.Add(new TagInfo() { ID = wallpaper.ID, TagKey = tag });
            }

            var tagRes = TagInfoRepository.AddTags(tagList);

            // InsertValues still runs when AddTags has returned false. The result is true only
            // when both the tag write and the row insert succeed.
            return InsertValues(Table.Name, new List<Wallpaper>() { wallpaper }) && tagRes;
        }

        /// <summary>
        /// SelectMany pairs each wallpaper with each of its tags, so two wallpapers with 2 and 1
        /// tags give 3 TagInfo rows, all written in one AddTags call. The returned bool is the
        /// InsertValues result.
        /// </summary>
        public bool AddWallpapers(List<Wallpaper> wallpapers)
        {
            var tagInfo = wallpapers.SelectMany(p => p.Tags, (wallpaper, tag) => new TagInfo() { ID = wallpaper.ID, TagKey = tag }).ToList();

            TagInfoRepository.AddTags(tagInfo);

            return InsertValues(Table.Name, wallpapers);
        }

        /// <summary>
        /// Returns every row, newest CreatedAt first, with no tag fill; GetWallpaperDictionary adds
        /// the tags afterward.
        /// </summary>
        public virtual List<Wallpaper> GetAllWallpapers()
        {
            return GetValue(Table, "SELECT * from " + Table.Name + " ORDER BY CreatedAt DESC");
        }

        /// <summary>
        /// Reads only the ID, like count, author and user-like columns, so callers should use only
        /// those fields of the returned objects. GetWallpapersLikeCountDictionary is built from
        /// this.
        /// </summary>
        public virtual List<Wallpaper> GetAllWallpapersLikeCount()
        {
            return GetValue(Table, "SELECT " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_WALLPAPER_ID+ "," + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_LIKE_COUNT + "," + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_AUTHOR + "," + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_USER_LIKE + " from " + Table.Name
                          + " ORDER BY CreatedAt DESC");
        }

        /// <summary>
        /// Exact, case-sensitive match on Status, newest first, with tags filled.
        /// </summary>
        public virtual List<Wallpaper> GetAllWallpapersByStatus(string status)
        {
            var resultData = GetValue(Table, "SELECT * from " + Table.Name + " WHERE " +
                                        "Status = '" + EscapeSqlString(status) + "'" +
                                        " ORDER BY CreatedAt DESC");
            TagInfoRepository.FillTagInfo(resultData);

            return resultData;
        }

        /// <summary>
        /// Filters on one section and sorts by the checked sort term. isThenBy appends ",CreatedAt
        /// DESC" as a second key. With the defaults the query ends "WHERE Section = 'GLOBAL' ORDER
        /// BY CreatedAt ASC " and nothing more.
        /// </summary>
        public virtual List<Wallpaper> GetAllWallpapersBySection(string sortColumn = "CreatedAt", string sortMethod = "ASC", string section = "GLOBAL", bool isThenBy = false)
        {
            var resultData = GetValue(Table, "SELECT * from " + Table.Name + " WHERE " +
                                        "Section = '" + EscapeSqlString(section) + "'" +
                                        " ORDER BY " + SortTerms(sortColumn, sortMethod) + " " +
                                        "" + (isThenBy ? ",CreatedAt DESC" : ""));
            TagInfoRepository.FillTagInfo(resultData);

            return resultData;
        }

        /// <summary>
        /// Waits for the single semaphore slot and then runs the synchronous query on the thread
        /// pool. The finally block releases the slot even when the query throws, for example on an
        /// unknown sort column.
        /// </summary>
        public virtual async Task<List<Wallpaper>> GetAllWallpapersBySectionAsync(string sortColumn = "CreatedAt", string sortMethod = "ASC", string section = "GLOBAL", bool isThenBy = false)
        {
            try
            {
                await _semaphoreSlimLockObject.WaitAsync();
                return await Task.Run(() => GetAllWallpapersBySection(sortColumn, sortMethod, section, isThenBy));
            }
            finally
            {
                _semaphoreSlimLockObject.Release();
            }
        }

        /// <summary>
        /// Only -1 means no limit; any other value, 0 included, is appended as is, so limitCount 10
        /// adds " limit 10".
        /// </summary>
        public virtual List<Wallpaper> GetAllWallpapersBySectionWithCount(string sortColumn = "CreatedAt", string sortMethod = "ASC", string section = "GLOBAL", bool isThenBy = false, int limitCount = -1)
        {
            string limitConstraint = limitCount != -1 ? $" limit {limitCount}" : "";
            var resultData = GetValue(Table, "SELECT * from " + Table.Name + " WHERE " +
                                        "Section = '" + EscapeSqlString(section) + "'" +
                                        " ORDER BY " + SortTerms(sortColumn, sortMethod) + " " +
                                        "" + (isThenBy ? ",CreatedAt DESC" : "") + limitConstraint);
            TagInfoRepository.FillTagInfo(resultData);
            return resultData;

        }
        
        /// <summary>
        /// Always appends LIMIT recordsToFetch, 5 by default, and does not fill tags.
        /// </summary>
        public virtual List<Wallpaper> GetXWallpapersBySection(string sortColumn = "CreatedAt", string sortMethod = "ASC", int recordsToFetch = 5, string section = "GLOBAL")
        {
            return GetValue(Table, "SELECT * from " + Table.Name + " where Section = '" +
                                   EscapeSqlString(section) + "' " + " ORDER BY " + SortTerms(sortColumn, sortMethod) + " " +
                                   $"LIMIT {recordsToFetch}");
        }
        /// <summary>
        /// Picks one random row in the section whose UpdatedAt is non-null and later than the
        /// target, compared as Unix seconds. The DateTime to DateTimeOffset cast takes the offset
        /// from the DateTime's Kind, so a UTC value one day past the epoch gives 86400. Returns
        /// null when no row qualifies.
        /// </summary>
        public virtual Wallpaper GetRandomWallpaperBeforeTargetTime(string section, DateTime targetDateTime)
        {
            var resultList = GetValue(Table, "SELECT * from " + Table.Name + " where Section = '" +
                                             EscapeSqlString(section) + "' " +
                                             $"and updatedat is not null and updatedat>{((DateTimeOffset)targetDateTime).ToUnixTimeSeconds()} " +
                                             $"order by random() limit 1");
            TagInfoRepository.FillTagInfo(resultList);
            return resultList.FirstOrDefault();
        }

        /// <summary>
        /// COUNT(ImageCollectionId) counts only rows where that column is non-null, so this can be
        /// lower than the row count IsDataAvailable compares against.
        /// </summary>
        public virtual int GetWallpapersCountBySection(string section = "GLOBAL")
        {
            return Convert.ToInt32(ExecuteScaler("SELECT COUNT(ImageCollectionId) from " + Table.Name +
                                                 " where Section = '" + EscapeSqlString(section) + "' "));
        }

        /// <summary>
        /// Matches the keyword anywhere in the author with LIKE '%keyword%'. '/' is declared as the
        /// escape character, so a caller can write /% or /_ to match those characters literally;
        /// this method does not add the escapes itself. The section filter follows the LIKE, and a
        /// recordsToFetch of 0 or below means no LIMIT. Tags are not filled.
        /// </summary>
        public virtual List<Wallpaper> FindWallpapersByAuthor(string keyword, string sortColumn = "CreatedAt", string sortMethod = "DESC", int recordsToFetch = 0, bool isThenBy = false, params string[] sections)
        {
            StringBuilder queryStringBuilder = new StringBuilder();
            queryStringBuilder.Append("SELECT * FROM " + Table.Name + " WHERE " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_AUTHOR + " like '%" + EscapeSqlString(keyword) + "%' escape '/' ");
            SQLConditionBuild(queryStringBuilder, sections);
            queryStringBuilder.Append(" Order by " + SortTerms(sortColumn, sortMethod) + " " + (isThenBy ? ",CreatedAt DESC" : ""));
            if (recordsToFetch > 0)
            {
                queryStringBuilder.Append($" LIMIT {recordsToFetch}");
            }
            // Copies Table.Columns into a name-to-type map for the GetValue overload that takes
            // column types instead of a table.
            Dictionary<string, Type> parsedResult = new Dictionary<string, Type>();
            foreach (var item in Table.Columns)
            {
                parsedResult.Add(item.Key, item.Value);
            }

            return GetValue(parsedResult, queryStringBuilder.ToString());
        }

        /// <summary>
        /// Joins the wallpaper rows (w) to tag rows (t) on ID and keeps rows whose tag key contains
        /// the keyword. A wallpaper with two matching tags, such as "car" and "cart" for the
        /// keyword "car", yields two rows unless distinct groups them by wallpaper ID. The columns
        /// are listed one by one so the tag key column can sit beside them.
        /// </summary>
        public virtual List<Wallpaper> FindWallpapersByTagKey(string keyword, string sortColumn = "CreatedAt", string sortMethod = "DESC", int recordsToFetch = 0, bool distinct = true, bool isThenBy = false,  params string[] sections)
        {
            StringBuilder queryStringBuilder = new StringBuilder();
            queryStringBuilder.Append("SELECT w."
                                      + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_WALLPAPER_ID + "," + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_NAME + "," + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_TITLE+ "," +DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_DESCRIPTION + "," + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_SIZE + "," + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_WIDTH + "," + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_HEIGHT + "," + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_AUTHOR + "," + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_SECTION + "," 
                                      + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_GLOBAL_HOST + "," + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_CHINA_HOST + "," + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_THUMBNAIL_URL + ", "
                                      + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_THUMBNAIL_FILEHASH + ", " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_WALLPAPER_URL + ", " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_WALLPAPER_FILEHASH + ", " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_IMAGE_COLLECTION_ID + ", " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_CREATED_AT + "," 
                                      + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_PREVIEW_KEY + "," + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_UPDATED_AT + "," + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_USER_LIKE + ", " 
                                      + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_LIKE_COUNT + "," + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_STATUS + ", " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_DOWNLOAD_PATH + "," + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_GAME_NAMEKEY+ ", " 
                                      + DatabaseSchemaConstant.TAGINFO_TABLE_COLUMN_TAG_KEY + " FROM " + Table.Name + " w Left Join " + TagInfoRepository.Table.Name + " t on w.ID = t.ID where t." 
                                      + DatabaseSchemaConstant.TAGINFO_TABLE_COLUMN_TAG_KEY + " like '%" + EscapeSqlString(keyword) + "%' escape '/' ");
            // Appended after the LIKE condition, so any section list is joined to the WHERE with
            // "and (...)".
            SQLConditionBuild(queryStringBuilder, sections);
            if (distinct)
            {
                queryStringBuilder.Append(" group by w." + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_WALLPAPER_ID + "");
            }
            // Tag table columns are accepted as sort columns too, since they appear in the joined
            // result.
            queryStringBuilder.Append(" Order by " + SortTerms(sortColumn, sortMethod, TagInfoRepository.Table.Columns.Select(c => c.Key)) + " " + (isThenBy ? ",CreatedAt DESC" : ""));
            if (recordsToFetch > 0)
            {
                queryStringBuilder.Append($" LIMIT {recordsToFetch}");
            }
            Dictionary<string, Type> parsedResult = new Dictionary<string, Type>();
            foreach (var item in Table.Columns)
            {
                parsedResult.Add(item.Key, item.Value);
            }
            // Tag columns are added only when the name is missing, because Dictionary.Add throws
            // on a duplicate key such as a column both tables share.
            foreach (var item in TagInfoRepository.Table.Columns)
            {
                if (!parsedResult.ContainsKey(item.Key))
                {
                    parsedResult.Add(item.Key, item.Value);
                }
            }
            var wallpaperList = GetValue(parsedResult, queryStringBuilder.ToString());
            // Tags are loaded from the tag table for the returned wallpapers, separately from the
            // single tag key column the join produced.
            TagInfoRepository.FillTagInfo(wallpaperList);

            return wallpaperList;
        }
        /// <summary>
        /// Same shape as the author search, matching on Title, and it does fill tags.
        /// </summary>
        public virtual List<Wallpaper> FindWallpapersByTitle(string keyword, string sortColumn = "CreatedAt", string sortMethod = "DESC", int recordsToFetch = 0, bool isThenBy = false, params string[] sections)
        {
            StringBuilder queryStringBuilder = new StringBuilder();
            queryStringBuilder.Append("SELECT * FROM " + Table.Name + " WHERE " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_TITLE + " like '%" + EscapeSqlString(keyword) + "%' escape '/' ");
            SQLConditionBuild(queryStringBuilder, sections);
            queryStringBuilder.Append(" Order by " + SortTerms(sortColumn, sortMethod) + " " + (isThenBy ? ",CreatedAt DESC" : ""));
            if (recordsToFetch > 0)
            {
                queryStringBuilder.Append($" LIMIT {recordsToFetch}");
            }

            var tableList = GetValue(Table, queryStringBuilder.ToString());
            TagInfoRepository.FillTagInfo(tableList);
            return tableList;
        }

        /// <summary>
        /// Appends an OR group of sections, e.g. ["GLOBAL", "FEATURE_COLLECTION"] gives " and
        /// (Section = 'GLOBAL' or Section = 'FEATURE_COLLECTION')". An empty array appends nothing,
        /// so no section filter applies. A single section gives " and (Section = 'GLOBAL')". The
        /// array must not be null.
        /// </summary>
        private void SQLConditionBuild(StringBuilder queryStringBuilder, string[] sections)
        {
            for (int i = 0; i < sections.Length; i++)
            {
                if (i >= 1)
                {
                    queryStringBuilder.Append(" or Section = '" + EscapeSqlString(sections[i]) + "'");
                }
                else
                {
                    queryStringBuilder.Append(" and (Section = '" + EscapeSqlString(sections[i]) + "'");
                }
                // Separate from the if/else, so with one section the opening and the closing
                // parenthesis are both written in the same pass.
                if (i == sections.Length - 1)
                {
                    queryStringBuilder.Append(")");
                }
            }
        }

        /// <summary>
        /// Same shape as the title search, matching on the game-name-key column.
        /// </summary>
        public virtual List<Wallpaper> FindWallpapersByGameNameKey(string keyword, string sortColumn = "CreatedAt", string sortMethod = "DESC", int recordsToFetch = 0, bool isThenBy = false, params string[] sections)
        {
            StringBuilder queryStringBuilder = new StringBuilder();
            queryStringBuilder.Append("SELECT * FROM " + Table.Name + " WHERE " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_GAME_NAMEKEY + " like '%" + EscapeSqlString(keyword) + "%' escape '/' ");
            SQLConditionBuild(queryStringBuilder, sections);
            queryStringBuilder.Append(" Order by " + SortTerms(sortColumn, sortMethod) + " " + (isThenBy ? ",CreatedAt DESC" : ""));
            if (recordsToFetch > 0)
            {
                queryStringBuilder.Append($" LIMIT {recordsToFetch}");
            }
            var tableList = GetValue(Table, queryStringBuilder.ToString());
            TagInfoRepository.FillTagInfo(tableList);
            return tableList;

        }

        /// <summary>
        /// COUNT(*) counts every row in the section, so this is true as soon as one row exists.
        /// </summary>
        public virtual bool IsDataAvailable(string section = "GLOBAL")
        {
            return Convert.ToInt32(ExecuteScaler("SELECT COUNT(*) from " + Table.Name +
                                                    " where SECTION = '" + EscapeSqlString(section) + "'")) > 0;
        }

        /// <summary>
        /// Returns the first row with that ID, or null when there is none; tags are filled only
        /// when a row is found.
        /// </summary>
        public virtual Wallpaper GetWallpaperByID(string id)
        {
            Wallpaper wallpaperResult = null;
            var resultData = GetValue(Table, "SELECT * from " + Table.Name + " WHERE " +
                                             "ID = '" + EscapeSqlString(id) + "'");

            if (resultData.Count > 0)
            {
                wallpaperResult = resultData[0];
                // Tagging is in separate table because, to get multiple rows of tag info as 1 row with array of tags
                // per wallpaper item row.
                TagInfoRepository.FillTagInfo(wallpaperResult);
            }

            return wallpaperResult;
        }

        /// <summary>
        /// Each ID is escaped and the list is joined as ID IN ('a','b'). An empty list gives ID IN
        /// (''), which matches only rows whose ID is empty.
        /// </summary>
        public virtual List<Wallpaper> GetWallpaperByIDList(List<string> idList)
        {
            var resultData = GetValue(Table, "SELECT * from " + Table.Name + " WHERE " +
                                        "ID IN ('" + string.Join("','", idList.Select(id => EscapeSqlString(id))) + "')");

            TagInfoRepository.FillTagInfo(resultData);
            return resultData;
        }

        /// <summary>
        /// Runs the same query and tag fill as GetWallpaperByIDList.
        /// </summary>
        public virtual List<Wallpaper> GetWallpaperByIDListV3(List<string> idList)
        {
            var resultData = GetValue(Table, "SELECT * from " + Table.Name + " WHERE " +
                                        "ID IN ('" + string.Join("','", idList.Select(id => EscapeSqlString(id))) + "')");

            TagInfoRepository.FillTagInfo(resultData);
            return resultData;
        }

        /// <summary>
        /// Deletes every wallpaper row and returns the query result; rows in the tag table are not
        /// touched here.
        /// </summary>
        public bool ShouldDeleteAll()
        {
            return ExecuteNonResultQuery("DELETE from " + Table.Name);
        }

        /// <summary>
        /// Removes the given IDs through the base DeleteItems; tag rows are not removed here.
        /// </summary>
        public bool Delete(List<string> wallpaperIds)
        {
            return DeleteItems(Table.Name, wallpaperIds);
        }
        /// <summary>
        /// The default empty downloadPath clears the path. The ID goes inside double quotes, which
        /// is why it is escaped with the double-quote helper.
        /// </summary>
        public bool UpdateDownloadPathByWallpaperId(string wallpaperId, string downloadPath = "")
        {
            return ExecuteNonResultQuery("Update " + Table.Name
                                                   + " SET DownloadPath='" + EscapeSqlString(downloadPath)
                                                  + "' WHERE "
                                                  + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_WALLPAPER_ID + " = \""
                                                  + EscapeSqlDoubleQuoted(wallpaperId) + "\"");
        }

        /// <summary>
        /// Sets one download path on every listed ID through an IN list built like
        /// GetWallpaperByIDList's.
        /// </summary>
        public bool UpdateDownloadPathByWallpaperIdList(List<string> wallpaperIdList, string downloadPath = "")
        {
            return ExecuteNonResultQuery("Update " + Table.Name
                                                      + " SET DownloadPath='" + EscapeSqlString(downloadPath)
                                                      + "' WHERE " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_WALLPAPER_ID + " IN ('" + string.Join("','", wallpaperIdList.Select(id => EscapeSqlString(id))) + "')"
                                                      );
        }

        /// <summary>
        /// Selects only UpdatedAt from the newest row, so the returned Wallpaper carries just that
        /// field; it is null when the table has no rows.
        /// </summary>
        public Wallpaper GetLastChangedTimestamp()
        {
            Wallpaper result = null;
            var data = GetValue(Table, "SELECT " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_UPDATED_AT +
                                                   " FROM " + Table.Name + " ORDER BY " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_UPDATED_AT + " DESC LIMIT 1");
            if (data.Count > 0)
            {
                result = data[0];
            }

            TagInfoRepository.FillTagInfo(result);
            return result;
        }

        /// <summary>
        /// Takes the newest row of the section by UpdatedAt and returns "UpdatedAt::ID", e.g.
        /// UpdatedAt U and ID w1 give "U::w1", with UpdatedAt formatted by its own ToString. A
        /// section with no rows returns an empty string.
        /// </summary>
        public string GetLastEvaluatedKey(string section)
        {
            Wallpaper result = null;
            var data = GetValue(Table, "SELECT " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_WALLPAPER_ID + "," + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_UPDATED_AT +
                                                   " FROM " + Table.Name + 
                                                   " WHERE " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_SECTION + " = '" + EscapeSqlString(section) + "' ORDER BY " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_UPDATED_AT + " DESC LIMIT 1");
            if (data.Count > 0)
            {
                result = data[0];
                return $"{result.UpdatedAt}::{result.ID}";
            }
            return string.Empty;
        }

        /// <summary>
        /// Sorts by the checked sort term with an optional CreatedAt DESC second key; sortColumn
        /// has no default and tags are not filled.
        /// </summary>
        public List<Wallpaper> GetAllWallpapersByImageCollectionID(string imageCollectionID, string sortColumn, string sortMethod = "ASC", bool isThenBy = false)
        {
            var resultData = GetValue(Table, "SELECT * from " + Table.Name + " where " +
                                        "" + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_IMAGE_COLLECTION_ID + "='" + EscapeSqlString(imageCollectionID) + "'"
                                        + " ORDER BY " + SortTerms(sortColumn, sortMethod) + " " + (isThenBy ? ",CreatedAt DESC" : ""));

            return resultData;
        }

        /// <summary>
        /// Returns rows whose collection ID is neither empty nor null, without tags.
        /// </summary>
        public virtual List<Wallpaper> GetCollectionWallpapers()
        {
            var resultData = GetValue(Table, "select * from " + Table.Name + " where " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_IMAGE_COLLECTION_ID + " <>'' and " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_IMAGE_COLLECTION_ID + " is not null ");
            return resultData;
        }

        public List<Wallpaper> GetCollectionCoverPicture()
        {
            // Returns wallpapers whose ID appears in the cover-picture column of the
            // WallpaperCollections table, which is named literally here rather than through a
            // table object.
            var resultData = GetValue(Table, "SELECT * from " + Table.Name + " where " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_WALLPAPER_ID + " in (SELECT " + DatabaseSchemaConstant.IMAGE_COLLECTION_COLUMN_COVER_PICTURE + " from WallpaperCollections)");
            TagInfoRepository.FillTagInfo(resultData);
            return resultData;
        }
        public List<Wallpaper> GetDownloadedWallpapers()
        {
            // The != '' test leaves out rows with an empty path, and rows with a NULL path too,
            // since a comparison with NULL is never true.
            var resultData = GetValue(Table, "SELECT * from " + Table.Name + " where " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_DOWNLOAD_PATH + " !=''");
            TagInfoRepository.FillTagInfo(resultData);
            return resultData;
        }

        /// <summary>
        /// Writes both fields in one statement: true and 42 give UserLike 1 and LikeCount '42',
        /// with the count written as a quoted literal. The result says only whether the update ran.
        /// </summary>
        public bool HasUserLikedAndUpdateCount(string wallpaperId, bool isUserLiked, long likeCount)
        {
            int userLiked = isUserLiked ? 1 : 0;
            return ExecuteNonResultQuery($"Update {Table.Name} SET {DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_USER_LIKE}={userLiked} , {DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_LIKE_COUNT}='{likeCount}' WHERE {DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_WALLPAPER_ID} = \"{EscapeSqlDoubleQuoted(wallpaperId)}\"");
        }

        /// <summary>
        /// Same as HasUserLikedAndUpdateCount, but it writes the anonymous-user-like column added
        /// in upgrade step 5.
        /// </summary>
        public bool HasAnonymousUserLikedAndUpdateCount(string wallpaperId, bool isUserLiked, long likeCount)
        {
            int userLiked = isUserLiked ? 1 : 0;
            return ExecuteNonResultQuery($"Update {Table.Name} SET {DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_ANONYMOUS_USER_LIKE}={userLiked} , {DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_LIKE_COUNT}='{likeCount}' WHERE {DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_WALLPAPER_ID} = \"{EscapeSqlDoubleQuoted(wallpaperId)}\"");
        }

        /// <summary>
        /// Marks one wallpaper as clicked by setting the column to 1.
        /// </summary>
        public bool UserClickedUpdate(string wallpaperId)
        {
            return ExecuteNonResultQuery("Update " + Table.Name
                                         + " SET " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_USER_CLICKED + " = 1 WHERE "
                                         + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_WALLPAPER_ID + "= \"" + EscapeSqlDoubleQuoted(wallpaperId) + "\"");
        }
        /// <summary>
        /// Marks every row in the table as clicked.
        /// </summary>
        public bool VisitAllWallpapers()
        {
            return ExecuteNonResultQuery("update " + Table.Name + " set " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_USER_CLICKED + " = 1");
        }

        /// <summary>
        /// Sets the user-like flag to 1 or 0 on every listed ID in one statement.
        /// </summary>
        public bool UpdateUserLike(List<string> wallpaperIdList, bool isUserLiked)
        {
            int userLiked = isUserLiked ? 1 : 0;
            return ExecuteNonResultQuery($"Update {Table.Name} SET {DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_USER_LIKE}={userLiked}  WHERE {DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_WALLPAPER_ID} IN ('{string.Join("','", wallpaperIdList.Select(id => EscapeSqlString(id)))}')");
        }

        /// <summary>
        /// isUserLiked is fixed at false, so this always writes 0 to every row.
        /// </summary>
        public bool UpdateAllUserLike()
        {
            var isUserLiked = false;
            int userLike = isUserLiked ? 1 : 0;
            return ExecuteNonResultQuery($"Update {Table.Name} SET {DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_USER_LIKE}={userLike}");
        }

        /// <summary>
        /// Writes only the like count, as a quoted literal, for one ID.
        /// </summary>
        public bool UpdateLikeCount(string wallpaperId, long likeCount)
        {
            return ExecuteNonResultQuery($"Update {Table.Name} SET {DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_LIKE_COUNT}='{likeCount}'  WHERE {DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_WALLPAPER_ID} = \"{EscapeSqlDoubleQuoted(wallpaperId)}\"");
        }

        /// <summary>
        /// Writes the like count and the escaped author together for one ID.
        /// </summary>
        public bool UpdateImageDynamicContent(string wallpaperId, long likeCount, string author)
        {
            return ExecuteNonResultQuery($"Update {Table.Name} SET {DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_LIKE_COUNT}='{likeCount}' , {DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_AUTHOR}='{EscapeSqlString(author)}'  WHERE {DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_WALLPAPER_ID} = \"{EscapeSqlDoubleQuoted(wallpaperId)}\"");
        }

        /// <summary>
        /// Sets Status and DownloadPathTemp together; DownloadPath itself is left unchanged.
        /// </summary>
        public bool UpdateStatus(string wallpaperId, string status, string downloadPathTemp)
        {
            return ExecuteNonResultQuery($"Update " + Table.Name + " SET " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_STATUS + "='" + EscapeSqlString(status) + "', " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_DOWNLOAD_PATH_TEMP + "='" + EscapeSqlString(downloadPathTemp) + "'  WHERE " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_WALLPAPER_ID + " = \"" + EscapeSqlDoubleQuoted(wallpaperId) + "\"");
        }

        /// <summary>
        /// Writes the avatar-name column, which exists only after upgrade step 4 has succeeded.
        /// </summary>
        public bool UpdateAvatarName(string wallpaperId, string avatarName)
        {
            return ExecuteNonResultQuery("Update " + Table.Name + $" SET {DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_AVATAR_NAME}='" + EscapeSqlString(avatarName) + "' WHERE " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_WALLPAPER_ID + " = \"" + EscapeSqlDoubleQuoted(wallpaperId) + "\"");
        }

        /// <summary>
        /// List form of UpdateStatus, using the same IN-list building.
        /// </summary>
        public bool UpdateStatusForIDList(List<string> wallpaperIdList, string status, string downloadPathTemp)
        {
            return ExecuteNonResultQuery($"Update " + Table.Name + " SET "+ DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_STATUS + "='" + EscapeSqlString(status) + "', " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_DOWNLOAD_PATH_TEMP + "='" + EscapeSqlString(downloadPathTemp) + "'  WHERE " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_WALLPAPER_ID + " IN ('" + string.Join("','", wallpaperIdList.Select(id => EscapeSqlString(id))) + "')");
        }

        /// <summary>
        /// Returns at most three rows of the collection, ordered by the checked sort term, with
        /// tags filled.
        /// </summary>
        public virtual List<Wallpaper> GetWallpapersByImageCollectionId(string imageCollectionId, string sortColumn, string sortMethod = "ASC")
        {
            var resultData = GetValue(Table, "SELECT * from " + Table.Name + " where " +
                                        "" + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_IMAGE_COLLECTION_ID + " = '" + EscapeSqlString(imageCollectionId) + "'"
                                        + " ORDER BY " + SortTerms(sortColumn, sortMethod) + " LIMIT 3");
            TagInfoRepository.FillTagInfo(resultData);

            return resultData;
        }

        /// <summary>
        /// Exact match on author, newest first; the direction comes from Wallpaper.SORT_DESC and
        /// does not pass through SortTerms.
        /// </summary>
        public List<Wallpaper> GetWallpapersAuthor(string author)
        {
            var resultData = GetValue(Table, "SELECT * from " + Table.Name + " where " +
                                        "" + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_AUTHOR + " = '" + EscapeSqlString(author) + "'"
                                        + " ORDER BY " + DatabaseSchemaConstant.WALLPAPERS_TABLE_COLUMN_CREATED_AT + " " + Wallpaper.SORT_DESC + " ");
            TagInfoRepository.FillTagInfo(resultData);

            return resultData;
        }

        /// <summary>
        /// Loads every wallpaper with its tags and keys the result by ID; Dictionary.Add throws if
        /// two rows share an ID.
        /// </summary>
        public virtual Dictionary<string, Wallpaper> GetWallpaperDictionary()
        {
            var wallpaperList = GetAllWallpapers();
            TagInfoRepository.FillTagInfo(wallpaperList);

            var wallpaperDictionary = new Dictionary<string, Wallpaper>();
            foreach (var wallpaper in wallpaperList)
            {
                wallpaperDictionary.Add(wallpaper.ID, wallpaper);
            }

            return wallpaperDictionary;
        }

        /// <summary>
        /// Built from the four-column query, so the values hold only ID, like count, author and
        /// user-like, with no tags.
        /// </summary>
        public virtual Dictionary<string, Wallpaper> GetWallpapersLikeCountDictionary()
        {
            var wallpaperList = GetAllWallpapersLikeCount();
            var wallpaperDictionary = new Dictionary<string, Wallpaper>();
            foreach (var wallpaper in wallpaperList)
            {
                wallpaperDictionary.Add(wallpaper.ID, wallpaper);
            }

            return wallpaperDictionary;
        }
        /// <summary>
        /// Fills each of the three collection keys only when it is empty, taking the value from the
        /// newest row of the matching section, so existing keys are kept. A section with no rows
        /// leaves its key empty, because GetLastEvaluatedKey returns an empty string then.
        /// </summary>
        private void SetLastEvaluatedKey(ImageGalleryStore store)
        {
            //set lastEvaluatedKey
            if (string.IsNullOrEmpty(store.GlobalCollectionLastEvaluatedKey))
            {
                store.GlobalCollectionLastEvaluatedKey = this.GetLastEvaluatedKey("GLOBAL");
            }
            if (string.IsNullOrEmpty(store.FeaturedCollectionLastEvaluatedKey))
            {
                store.FeaturedCollectionLastEvaluatedKey = this.GetLastEvaluatedKey("FEATURE_COLLECTION");
            }
            if (string.IsNullOrEmpty(store.ArtworkCollectionLastEvaluatedKey))
            {
                store.ArtworkCollectionLastEvaluatedKey = this.GetLastEvaluatedKey("COMMUNITY_ARTWORK");
            }
        }
    }
}
