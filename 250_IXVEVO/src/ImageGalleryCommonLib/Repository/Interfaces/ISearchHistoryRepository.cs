/*
 * Declares adding one search history item and clearing all, each returning a bool.
 */
using ImageGalleryCommonLib.Models;

namespace ImageGalleryCommonLib.Repository.Interfaces
{
    internal interface ISearchHistoryRepository
    {
        bool AddSearchHistoryItem(SearchHistoryItem searchHistoryItem);

        bool ClearSearchHistoryItems();
    }
}
