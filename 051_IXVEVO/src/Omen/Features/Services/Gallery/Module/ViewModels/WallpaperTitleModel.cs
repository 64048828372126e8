/*
 * Bindable header for one group of search results, holding its title, a results label, an item
 * count and the group type.
 */
using IXVEVO.Omen.Features.Services.Gallery.Module.Properties;
using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels
{
    public class WallpaperTitleModel : BindableBase
    {
        public WallpaperTitleModel() { }

        public WallpaperTitleModel(int count, string searchGroupTitle, SearchGroupType groupType)
        {
            Count = count;
            SearchGroupTitle = searchGroupTitle;
            GroupType = groupType;
        }

        string _searchGroupTitle;
        /// <summary>
        /// Group title in search result.
        /// </summary>
        public string SearchGroupTitle
        {
            get => _searchGroupTitle;
            set
            {
                _searchGroupTitle = value;
                RaisePropertyChanged(nameof(SearchGroupTitle));
            }
        }

        /// <summary>
        /// Starts as the ResultsText resource until set.
        /// </summary>
        string _resultsCountText = Resources.ResultsText;
        // Text for results count.
        public string ResultsCountText
        {
            get => _resultsCountText;
            set
            {
                _resultsCountText = value;
                RaisePropertyChanged(nameof(ResultsCountText));
            }
        }

        // Count of search items.
        public int Count { get; set; }

        /// <summary>
        /// Set only by the three-argument constructor; the parameterless one leaves the enum's
        /// default value. Count, unlike the two text properties, raises no change notification.
        /// </summary>
        public SearchGroupType GroupType { get; private set; }
    }
}
