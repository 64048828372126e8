using System;
using ImageGalleryCommonLib.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Module.Events;
using Prism.Events;
using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Search
{
    /// <summary>
    /// View model of the gallery search box: keeps the search history and starts keyword searches.
    /// </summary>
    public class SearchBarViewModel : BindableBase
    {
        private readonly IEventAggregator _eventAggregator;

        public event EventHandler HideSearchHistoryPanelEvent;

        public ImageGalleryQueryStore GalleryQueryStore { get; } = new ImageGalleryQueryStore();

        public SearchBarViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Records the keyword in the history, starts the search and returns the text the box shows.
        /// </summary>
        public string ExecuteQuery(string keyword)
        {
            var query = keyword?.Trim();
            if (string.IsNullOrEmpty(query))
            {
                return keyword;
            }
            GalleryQueryStore.ExecuteQuery(query);
            HideSearchHistoryPanelEvent?.Invoke(this, EventArgs.Empty);
            _eventAggregator?.GetEvent<GalleryKeywordSearchEvent>().Publish(query);
            return query;
        }
    }
}
