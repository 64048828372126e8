/*
 * Keeps search history entries in one SQL table through the base DatabaseRepository. The
 * constructor builds the table definition and makes sure it exists, and each method then hands
 * that table or its name to a base helper. Reads list every row by descending ID, inserts pass the
 * item's property map, and clearing truncates the whole table.
 */
using System.Collections.Generic;
using ImageGalleryCommonLib.Models;
using ImageGalleryCommonLib.Repository.Interfaces;
using ImageGalleryCommonLib.Repository.Tables;
using IXVEVO.Omen.Core.Model.DataRepository;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;

namespace IXVEVO.Omen.ImageGalleryCommonLib.Repository
{
    public class SearchHistoryRepository : DatabaseRepository<SearchHistoryItem>, ISearchHistoryRepository
    {
        private readonly ITable _table;

        public SearchHistoryRepository() : base(readOnly: true, false)
        {
            _table = new SearchHistoryTable();
            // The table is created before any method runs, because every query here targets
            // _table.
            CreateTables(new List<ITable> { _table });
        }

        public virtual List<SearchHistoryItem> GetAllSearchHistories()
        {
            return GetValue(_table, $"SELECT * from {_table.Name} order by ID desc");
        }

        public bool AddSearchHistoryItem(SearchHistoryItem searchHistoryItem)
        {
            return InsertValue(_table.Name, searchHistoryItem.GetProperties());
        }

        public bool RemoveSearchHistoryItem(SearchHistoryItem searchHistoryItem)
        {
            // The single item is wrapped in a list so it can use the same batch delete helper.
            return DeleteItems(_table.Name, new List<SearchHistoryItem>() { searchHistoryItem });
        }

        public bool ClearSearchHistoryItems()
        {
            return TruncateTable(_table);
        }
    }
}
