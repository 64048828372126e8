/*
 * An observable list of data rows that also reports changes inside each row's Filter collection.
 * It subscribes to a row's Filter when the row is added and unsubscribes when the row is removed.
 * Any Filter change is turned into a Reset event, so bound views re-read all rows.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public sealed class OmenListDataObservableCollection<T> : ObservableCollection<T> where T : OmenListDataMenuItem
    {
        public OmenListDataObservableCollection()
        {
            CollectionChanged += FullObservableCollectionCollectionChanged;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the handler is attached before the
        /// items are added and each initial item is subscribed. A null sequence throws in the loop.
        /// </summary>
        public OmenListDataObservableCollection(IEnumerable<T> pItems)
            : this()
        {
            foreach (T item in pItems)
            {
                this.Add(item);
            }
        }

        private void FullObservableCollectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                // A Move lists the same item in both NewItems and OldItems, so it is subscribed
                // and then unsubscribed once, leaving one subscription.
                foreach (OmenListDataMenuItem item in e.NewItems)
                {
                    item.Filter.CollectionChanged += ItemPropertyFilterChanged;
                }
            }
            if (e.OldItems != null)
            {
                foreach (OmenListDataMenuItem item in e.OldItems)
                {
                    item.Filter.CollectionChanged -= ItemPropertyFilterChanged;
                }
            }
        }

        private void ItemPropertyFilterChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var reset = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            // This Reset also reaches FullObservableCollectionCollectionChanged, but with null
            // NewItems and OldItems, so no subscriptions change.
            OnCollectionChanged(reset);
        }
    }
}
