using IXVEVO.Omen.Core.Model.DataRepository;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Interfaces;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Tables;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Repository
{
    /// <summary>
    /// Search history store. It is opened read-only and holds a single table.
    /// </summary>
    public class SearchHistoryRepository : DatabaseRepository<SearchHistoryItem>, ISearchHistoryRepository
    {
        private readonly ITable _table;

        public SearchHistoryRepository()
            : base(true) // Read only
        {
            _table = new SearchHistoryTable();
            CreateTables(new List<ITable>() { _table });
        }

        /// <summary>
        /// Retrieve search history items available in the DB
        /// </summary>
        /// <returns>Return a list of search history items, newest first</returns>
        public virtual List<SearchHistoryItem> GetAllSearchHistories()
        {
            // Rows are ordered by ID descending, so higher IDs come first.
            string querySelect = $"SELECT * from {_table.Name} order by ID desc";
            return GetValue(_table, querySelect);
        }

        /// <summary>
        /// Attach a search history to the DB (only for new search history insertion)
        /// </summary>
        /// <param name="searchHistoryItem"></param>
        /// <returns></returns>
        public bool AddSearchHistoryItem(SearchHistoryItem searchHistoryItem)
        {
            return InsertValue(_table.Name, searchHistoryItem.GetProperties());
        }

        /// <summary>
        /// Remove a search item
        /// </summary>
        /// <param name="searchHistoryItem"></param>
        /// <returns></returns>
        public bool RemoveSearchHistoryItem(SearchHistoryItem searchHistoryItem)
        {
            // The item is matched for deletion as the base repository identifies it, not by field
            // comparison here.
            return DeleteItems(_table.Name, new List<SearchHistoryItem>() { searchHistoryItem });
        }

        /// <summary>
        /// Clear all search history items
        /// </summary>
        /// <returns></returns>
        public bool ClearSearchHistoryItems()
        {
            // Removes every row of the table, not just selected items.
            return TruncateTable(_table);
        }
    }
}
