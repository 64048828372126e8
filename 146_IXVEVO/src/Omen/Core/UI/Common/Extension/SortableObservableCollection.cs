using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace IXVEVO.Omen.Core.UI.Common.Extension
{
    /// <summary>
    /// Observable collection that can reorder its own items. Sorting moves the existing items in
    /// place (Move events), so bound lists keep their item containers and selection.
    /// </summary>
    public class SortableObservableCollection<T> : ObservableCollection<T>
    {
        public SortableObservableCollection()
        {
        }

        public SortableObservableCollection(IEnumerable<T> collection) : base(collection)
        {
        }

        /// <summary>
        /// Orders the items by the selected key with the given comparer (stable sort).
        /// </summary>
        public void Sort<TKey>(Func<T, TKey> keySelector, IComparer<TKey> comparer)
        {
            ApplyOrder(Items.OrderBy(keySelector, comparer).ToList());
        }

        /// <summary>
        /// Orders the items by the selected key with the default comparer, in the given direction.
        /// </summary>
        public void Sort<TKey>(Func<T, TKey> keySelector, ListSortDirection direction)
        {
            ApplyOrder(direction == ListSortDirection.Ascending
                ? Items.OrderBy(keySelector).ToList()
                : Items.OrderByDescending(keySelector).ToList());
        }

        private void ApplyOrder(IList<T> sorted)
        {
            for (int i = 0; i < sorted.Count; i++)
            {
                int oldIndex = IndexOf(sorted[i]);
                if (oldIndex != i)
                {
                    Move(oldIndex, i);
                }
            }
        }
    }
}
