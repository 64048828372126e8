using IXVEVO.Omen.ImageGalleryCommonLib.Repository;
using ImageGalleryCommonLib.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ImageGalleryCommonLib.Utility
{
    /// <summary>
    /// Represents a store for managing image gallery search history and queries.
    /// </summary>
    public class ImageGalleryQueryStore
    {
        /// <summary>
        /// Gets or sets the collection of search history items.
        /// </summary>
        public ObservableCollection<SearchHistoryItem> SearchHistoryCollection { get; set; }

        internal SearchHistoryRepository _searchHistoryRepository;

        /// <summary>
        /// Gets the search history repository.
        /// </summary>
        public SearchHistoryRepository SearchHistoryRepository
        {
            get
            {
                // Created on first use.
                if (_searchHistoryRepository == null)
                {
                    _searchHistoryRepository = new SearchHistoryRepository();
                }
                return _searchHistoryRepository;
            }
        }

        /// <summary>
        /// Loads the search history collection from the repository.
        /// </summary>
        public void LoadSearchHistoryCollection()
        {
            // Cleared and refilled rather than replaced, so bindings to this instance see the
            // change.
            SearchHistoryCollection.Clear();
            foreach (var item in SearchHistoryRepository.GetAllSearchHistories())
            {
                SearchHistoryCollection.Add(item);
            }
        }

        /// <summary>
        /// Clears the search history.
        /// </summary>
        public void ClearSearchHistory()
        {
            SearchHistoryRepository.ClearSearchHistoryItems();
            LoadSearchHistoryCollection();
        }

        /// <summary>
        /// Executes a search query based on the provided keyword.
        /// </summary>
        /// <param name="keyword">The search keyword.</param>
        public void ExecuteQuery(string keyword)
        {
            // Uses an exact, case-sensitive match, and only the first match is removed.
            var itemToReplace = SearchHistoryCollection.Where(x => x.SearchHistoryValue == keyword).FirstOrDefault();
            if (itemToReplace != null)
            {
                // Remove existing keyword
                SearchHistoryRepository.RemoveSearchHistoryItem(itemToReplace);
                SearchHistoryCollection.Remove(itemToReplace);
            }
            // A new item gets a fresh time-based ID, so a repeated keyword moves to the end as the
            // newest entry.
            var searchHistoryItem = new SearchHistoryItem(keyword);

            SearchHistoryRepository.AddSearchHistoryItem(searchHistoryItem);
            SearchHistoryCollection.Add(searchHistoryItem);

            // Cleanup over display
            int itemLength = 0;
            int rowNum = 1;
            int finalCount = 0;
            foreach (var item in SearchHistoryCollection)
            {
                // This class never sets ActualWidth, so an unset width counts as 0.
                int itemBoxWidth = item.ActualWidth;
                // With a 340 row and a 4 margin, three 100-wide items fill 312. A fourth would
                // reach 416, so it starts row 2.
                if ((itemLength + itemBoxWidth + Item_Margin) > Search_History_Row_Width)
                {
                    rowNum++;
                    itemLength = 0;
                }
                else
                {
                    itemLength = itemLength + itemBoxWidth + Item_Margin;
                }

                // The item that would start an eighth row is not counted, and neither is anything
                // after it.
                if (rowNum > Search_History_Max_Rows)
                {
                    break;
                }
                finalCount++;
            }

            // Reload from database
            var newSearchHistoryCollection = SearchHistoryRepository.GetAllSearchHistories();

            SearchHistoryCollection.Clear();

            for (int i = 0; i < finalCount; i++)
            {
                SearchHistoryCollection.Add(newSearchHistoryCollection[i]);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageGalleryQueryStore"/> class.
        /// </summary>
        public ImageGalleryQueryStore()
        {
            // Must exist before loading, because LoadSearchHistoryCollection clears it.
            SearchHistoryCollection = new ObservableCollection<SearchHistoryItem>();
            LoadSearchHistoryCollection();
        }

        public const int Search_History_Row_Width = 340;
        public const int Search_History_Max_Rows = 7;
        public const int Item_Margin = 4; // Margin from one item to another
    }
}
