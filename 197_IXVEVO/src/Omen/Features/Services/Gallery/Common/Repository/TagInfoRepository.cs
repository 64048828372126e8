using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataRepository;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Tables;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Repository
{
    /// <summary>
    /// Repository of the tag info table
    /// </summary>
    public class TagInfoRepository : DatabaseRepository<TagInfo>
    {
        /// <summary>
        /// _testMode is stored but not read anywhere in this class.
        /// </summary>
        private readonly bool _testMode;
        public ITable Table { get; }

        /// <summary>
        /// Shared lazily created instance. It is writable, non-test, and built on first access.
        /// </summary>
        public static Lazy<TagInfoRepository> Current { get; set; } = new Lazy<TagInfoRepository>(() => new TagInfoRepository(false, false));

        public TagInfoRepository(bool readOnly, bool testMode) : base(readOnly, testMode)
        {
            this.LogInfo(
                $"#*# TagInfoRepository Constructor Called readOnly = {readOnly} testMode = {testMode}");

            _testMode = testMode;

            Table = new TagInfoTable();
            CreateTables(new List<ITable> { Table });
        }

        /// <summary>
        /// Add tag to the repository using default schema
        /// </summary>
        /// <param name="tag">tag object to be saved</param>
        /// <returns>return true if save was successful</returns>
        public virtual bool AddTag(TagInfo tag)
        {
            return InsertValues(Table.Name, new List<TagInfo> { tag });
        }

        /// <summary>
        /// Add multiple tags to the repository using default schema
        /// </summary>
        /// <param name="tags">tag object to be saved</param>
        /// <returns>return true if save was successful</returns>
        public virtual bool AddTags(List<TagInfo> tags)
        {
            // Existing tags for the same IDs are deleted before the insert, so re-adding a
            // wallpaper replaces its tags instead of appending to them. The method succeeds only
            // if both steps succeed. An empty list returns false because no delete runs.
            var deleteresult = DeleteByWallPaperIDs(new List<string>(tags.Select(t => t.ID).ToList()));
            return InsertValues(Table.Name, tags) && deleteresult;
        }

        /// <summary>
        /// Clear tags from the table
        /// </summary>
        /// <returns>return true if delete was successful</returns>
        public virtual bool ShouldDeleteAll()
        {
            return ExecuteNonResultQuery($"DELETE from {Table.Name}");
        }

        /// <summary>
        ///  Delete tags by id
        /// </summary>
        /// <param name="wallpaperIds">List of ids that needs to be deleted</param>
        /// <returns>return true on succesfull delete and false on failure</returns>
        public virtual bool DeleteByWallPaperIDs(List<String> wallpaperIds)
        {
            bool result = false;
            // Deletes run in chunks of at most 100 IDs. For example, 250 IDs go out as 100, 100
            // and 50. The result is true if any chunk deletes something. An empty list returns
            // false.
            int chunkSize = 100;
            for (int i = 0; i < wallpaperIds.Count; i += chunkSize)
            {
                int remainingItems = wallpaperIds.Count - i;

                int itemsToDelete = remainingItems > chunkSize ? chunkSize : remainingItems;

                List<string> ids = wallpaperIds.GetRange(i, itemsToDelete);
                bool tempResult = DeleteItems(Table.Name, ids);
                result |= tempResult;
            }

            return result;
        }

        /// <summary>
        /// Fill the tag info for the given wallpapers
        /// </summary>
        /// <param name="wallpapers">Wallpaper objects whose tags need to be filled</param>
        public virtual void FillTagInfo(List<Wallpaper> wallpapers)
        {


            var ids = string.Empty;
            for (int i = 0; i < wallpapers.Count; i++)
            {
                // This builds a quoted, comma-separated IN list: ['a','b'] becomes 'a','b'.
                ids += "'" + EscapeSqlValue(wallpapers[i].ID) + "'";
                if (i < wallpapers.Count - 1)
                    ids += ",";
            }

            string query = $"SELECT * from {Table.Name} WHERE ID in ({ids})";
            var tagsInfo = GetValue(Table, query);
            if (tagsInfo != null)
            {

                // Tag rows are grouped per wallpaper ID, giving one wallpaper mapped to its list
                // of TagKeys.
                Dictionary<string, List<string>> tagsInfoDict = tagsInfo.GroupBy(x => x.ID)
                      .ToDictionary(x => x.Key, y => y.Select(x => x.TagKey).ToList());

                if (tagsInfoDict != null && tagsInfoDict.Count > 0)
                {
                    foreach (var wallpaper in wallpapers)
                    {
                        // Wallpapers that have no tag rows keep whatever Tags they already had.
                        if (tagsInfoDict.TryGetValue(wallpaper.ID, out List<string> exists))
                        {
                            wallpaper.Tags = exists;
                        }
                    }
                }

            }
        }

        public virtual void FillTagInfo(Wallpaper wallpaper)
        {
            var entityReturned = GetValue(Table,
                                          $"SELECT * from {Table.Name} WHERE ID = '{EscapeSqlValue(wallpaper.ID)}'");

            // Unlike the list overload, this always overwrites Tags, with an empty list when no
            // rows match.
            wallpaper.Tags = entityReturned.Select(x => x.TagKey).ToList();
        }

        private static string EscapeSqlValue(string value)
        {
            return value?.Replace("'", "''");
        }
    }
}
