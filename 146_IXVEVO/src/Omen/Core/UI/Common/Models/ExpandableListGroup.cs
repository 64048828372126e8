using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using Prism.Events;
using Prism.Mvvm;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    /// <summary>
    /// Bindable model for one collapsible list section; its header visibility and count follow the
    /// wrapped collection view.
    /// </summary>
    public sealed class ExpandableListGroup : BindableBase, IEquatable<ExpandableListGroup>
    {
        /// <summary>
        /// The aggregator is taken from the shared mediator when the group is created, not
        /// injected.
        /// </summary>
        private readonly IEventAggregator _eventAggregator = Mediator.EventAggregator;
        private Visibility _countVisibility;
        private Visibility _gfnRecallVisibility;
        private int _groupCount;
        private ListCollectionView _groupList;
        private ObservableCollection<object> _groupListToDisplay = new ObservableCollection<object>();
        private Visibility _headerVisibility;
        /// <summary>
        /// Groups start expanded, so no expanded event fires until a group has first been
        /// collapsed.
        /// </summary>
        private bool _isExpanded = true;
        private string _listHeader;
        private Visibility _listVisibility;
        private string _recentlyAddedCount;
        private Visibility _recentlyAddedVisibility;
        private int _totalRecentlyAddedCount;

        /// <summary>
        /// Gets or sets the count visibility
        /// </summary>
        public Visibility CountVisibility
        {
            get => _countVisibility;
            set => SetProperty(ref _countVisibility, value);
        }

        /// <summary>
        /// Gets or sets the GFN recall visibility
        /// </summary>
        public Visibility GFNRecallVisibility
        {
            get => _gfnRecallVisibility;
            set => SetProperty(ref _gfnRecallVisibility, value);
        }

        /// <summary>
        /// Gets or sets the group id
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// Gets or sets the group count
        /// </summary>
        public int GroupCount
        {
            get => _groupCount;
            set => SetProperty(ref _groupCount, value);
        }

        /// <summary>
        /// Gets or sets the group list
        /// </summary>
        public ListCollectionView GroupList
        {
            get => _groupList;
            set
            {
                // The view must be stored before the count is read; a null view throws on the
                // count read below.
                SetProperty(ref _groupList, value);
                UpdateGroupProperties();
                // The setter can show or hide the header; for example, an empty view collapses it.
                HeaderVisibility = GroupList.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public ObservableCollection<object> GroupListToDisplay
        {
            get => _groupListToDisplay;
            set => SetProperty(ref _groupListToDisplay, value);
        }

        /// <summary>
        /// Gets or sets the header visibility
        /// </summary>
        public Visibility HeaderVisibility
        {
            get => _headerVisibility;
            set => SetProperty(ref _headerVisibility, value);
        }

        /// <summary>
        /// Gets or sets the list id
        /// </summary>
        public ListType Id { get; set; }

        /// <summary>
        /// Gets or sets the expanded state of the expander
        /// </summary>
        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                // Publishes only on a collapsed-to-expanded change, and before the new state is
                // stored, so handlers still read the old IsExpanded value.
                if (!_isExpanded & value)
                {
                    _eventAggregator.Publish<ExpandableListGroupExpandedEvent, ExpandableListGroup>(this);
                }
                SetProperty(ref _isExpanded, value);
            }
        }

        /// <summary>
        /// Gets or sets the list header
        /// </summary>
        public string ListHeader
        {
            get => _listHeader;
            set => SetProperty(ref _listHeader, value);
        }

        /// <summary>
        /// Gets or sets the list visibility
        /// </summary>
        public Visibility ListVisibility
        {
            get => _listVisibility;
            set => SetProperty(ref _listVisibility, value);
        }

        /// <summary>
        /// Gets or sets the recently added count
        /// </summary>
        public string RecentlyAddedCount
        {
            get => _recentlyAddedCount;
            set => SetProperty(ref _recentlyAddedCount, value);
        }

        /// <summary>
        /// Gets or sets the recently added visibility
        /// </summary>
        public Visibility RecentlyAddedVisibility
        {
            get => _recentlyAddedVisibility;
            set => SetProperty(ref _recentlyAddedVisibility, value);
        }

        /// <summary>
        /// Gets or sets the total recently added count
        /// </summary>
        public int TotalRecentlyAddedCount
        {
            get => _totalRecentlyAddedCount;
            set => SetProperty(ref _totalRecentlyAddedCount, value);
        }

        /// <summary>
        /// Groups with a non-empty Group id match on Id and Group; otherwise only Id is compared.
        /// Passing null throws.
        /// </summary>
        public bool Equals(ExpandableListGroup other)
        {
            if (!string.IsNullOrEmpty(Group))
            {
                return Id.Equals(other.Id) && Group.Equals(other.Group);
            }

            return Id.Equals(other.Id);
        }

        /// <summary>
        /// Re-applies the view's filter and sort, then recounts. It can show the header but never
        /// hides it, so a group that empties keeps its header until GroupList is reassigned.
        /// </summary>
        public void Refresh()
        {
            GroupList.Refresh();
            UpdateGroupProperties();
            if (GroupCount > 0)
            {
                HeaderVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// GroupCount mirrors the view's item count after filtering.
        /// </summary>
        private void UpdateGroupProperties()
        {
            GroupCount = GroupList.Count;
        }
    }
}
