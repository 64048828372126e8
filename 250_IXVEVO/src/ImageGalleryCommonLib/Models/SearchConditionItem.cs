using System.Collections.ObjectModel;

namespace ImageGalleryCommonLib.Models
{
    /// <summary>
    /// Represents an item in the search condition collection.
    /// </summary>
    public class SearchConditionItem
    {
        /// <summary>
        /// Gets or sets the localized name of the search condition.
        /// </summary>
        public string LocalizedName { get; set; }

        /// <summary>
        /// Gets or sets the value of the search condition.
        /// </summary>
        public string ConditionValue { get; set; }

        private bool _isSelected;

        /// <summary>
        /// Gets or sets a value indicating whether the search condition is selected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            // There is no duplicate check: setting true twice adds this item twice, and each false
            // removes only one occurrence.
            set
            {
                _isSelected = value;
                if (value)
                {
                    // AllConditions must be assigned first, or this throws NullReferenceException.
                    AllConditions.Add(this);
                }
                else
                {
                    AllConditions.Remove(this);
                }
            }
        }

        /// <summary>
        /// Gets or sets all search conditions in the collection.
        /// </summary>
        public ObservableCollection<SearchConditionItem> AllConditions { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchConditionItem"/> class.
        /// </summary>
        /// <param name="localizedName">The localized name of the search condition.</param>
        /// <param name="conditionValue">The value of the search condition.</param>
        /// <param name="allConditions">The collection of all search conditions.</param>
        public SearchConditionItem(string localizedName, string conditionValue, ObservableCollection<SearchConditionItem> allConditions)
        {
            LocalizedName = localizedName;
            // Assigned before IsSelected because that setter uses it; allConditions must not be
            // null.
            AllConditions = allConditions;
            ConditionValue = conditionValue;
            // Removing an item that is not in the collection leaves the collection unchanged.
            IsSelected = false;
        }
    }
}
