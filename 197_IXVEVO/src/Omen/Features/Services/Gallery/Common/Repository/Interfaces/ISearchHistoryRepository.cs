using IXVEVO.Omen.Features.Services.Gallery.Common.Models;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Interfaces
{
    /// <summary>
    /// Internal to this assembly, so it cannot be used from outside.
    /// </summary>
    internal interface ISearchHistoryRepository
    {
        /// <summary>
        /// Persists the search history item in the persistence layer
        /// </summary>
        /// <param name="searchHistoryItem">MODEL SearchHistoryItem</param>
        /// <returns>True upon success else false</returns>
        bool AddSearchHistoryItem(SearchHistoryItem searchHistoryItem);

        /// <summary>
        /// Deletes the old records and stores the latest 5 search history items in the persistence layer
        /// </summary>
        /// <returns>True upon success else false</returns>
        bool ClearSearchHistoryItems();
    }
}
