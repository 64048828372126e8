using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace ImageGalleryCommonLib.Utility
{
    /// <summary>
    /// Provides extension methods for collections.
    /// </summary>
    public static class CustomExtensions
    {
        /// <summary>
        /// Sorts the items of an observable collection in place by the given key.
        /// </summary>
        /// <param name="collection">The collection to sort.</param>
        /// <param name="keySelector">The function that selects the sort key.</param>
        /// <param name="descendingOrder">True to sort in descending order.</param>
        public static void Sort<TSource, TKey>(this ObservableCollection<TSource> collection, Func<TSource, TKey> keySelector, bool descendingOrder = false)
        {
            // OrderBy is stable, so reversing it also reverses ties: items with equal keys end up
            // opposite to their original order.
            var sortedItems = collection.OrderBy(keySelector).ToList();
            if (descendingOrder)
            {
                sortedItems.Reverse();
            }

            for (int index = 0; index < sortedItems.Count; index++)
            {
                // Move keeps the same collection instance and raises move notifications rather
                // than a reset. After each step, slots 0 to index hold their final items.
                collection.Move(collection.Skip(index).ToList().IndexOf(sortedItems[index]) + index, index);
            }
        }
    }
}
