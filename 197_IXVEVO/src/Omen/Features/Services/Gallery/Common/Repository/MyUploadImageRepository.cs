/*
 * Stores a user's uploaded-image entries in a SQL table through the DatabaseRepository base. The
 * constructor creates the table, and the other methods either build query strings or pass entity
 * lists and ID lists to the base insert and delete helpers.
 */
using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.DataRepository;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Interfaces;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Tables;
using System.Linq;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Repository
{
    public class MyUploadImageRepository : DatabaseRepository<UploadImageEntity>, IMyUploadImageRepository
    {
        private ITable Table { get; set; }

        public MyUploadImageRepository(bool readOnly, bool testMode) : base(readOnly, testMode)
        {
            Table = new MyUploadImagesTable();
            CreateTables(new List<ITable> { Table });
        }

        /// <summary>
        /// Chains to the main constructor with testMode false.
        /// </summary>
        public MyUploadImageRepository(bool readOnly) : this(readOnly, false) { }

        public IList<UploadImageEntity> GetImagesByUserId(string userId)
        {
            // The user ID is quote-escaped before it goes into the quoted literal; a null ID
            // interpolates as empty text, giving UserId = ''.
            return GetValue(Table, $"select * from {Table.Name} where UserId = '{EscapeSqlValue(userId)}'");
        }

        public bool InsertImage(UploadImageEntity entity)
        {
            return InsertValue(Table.Name, entity.GetProperties());
        }

        public bool InsertImages(List<UploadImageEntity> list)
        {
            return InsertValues(Table.Name, list);
        }

        public bool DeleteImages(IList<UploadImageEntity> list)
        {
            // Only each entity's ID is passed on, so rows are matched by ID alone.
            return DeleteItems(Table.Name, list.Select(a => a.ID).ToList());
        }

        public bool DeleteImage(string id)
        {
            return DeleteItems(Table.Name, new List<string> { id });
        }

        public bool ShouldDeleteAll()
        {
            // Removes every row but keeps the table.
            return ExecuteNonResultQuery($"DELETE from {Table.Name}");
        }

        private static string EscapeSqlValue(string value)
        {
            // Doubles each single quote, so O'Neil becomes O''Neil and stays inside a quoted SQL
            // literal; null stays null.
            return value?.Replace("'", "''");
        }
    }
}
