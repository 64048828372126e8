/*
 * A selectable search condition that keeps a shared collection of selected conditions in step:
 * setting IsSelected to true adds the item to AllConditions, and setting it to false removes it.
 */
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models
{
    public class SearchConditionItem
    {
        private bool _isSelected;

        public string LocalizedName { get; set; }

        public string ConditionValue { get; set; }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            // Setting true twice adds two entries, since the collection accepts duplicates.
            set
            {
                _isSelected = value;

                if (value)
                {
                    AllConditions.Add(this);
                }
                else
                {
                    AllConditions.Remove(this);
                }
            }
        }

        public ObservableCollection<SearchConditionItem> AllConditions { get; set; }

        public SearchConditionItem(string localizedName, string conditionValue, ObservableCollection<SearchConditionItem> allConditions)
        {
            this.LocalizedName = localizedName;
            // Assigned before IsSelected is set, because that setter removes the item from this
            // collection.
            this.AllConditions = allConditions;
            this.ConditionValue = conditionValue;
            this.IsSelected = false;
        }
    }
}
