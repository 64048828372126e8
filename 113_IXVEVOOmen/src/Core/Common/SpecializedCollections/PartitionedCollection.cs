/*
 * Exposes a growing prefix of a read-only source collection, one page at a time, through an
 * observable collection that callers can bind to. The constructor loads the first page, and
 * ReassignCollection clears the shown items and restarts from a new source.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace IXVEVO.Omen.Core.Common.SpecializedCollections
{
    public class PartitionedCollection<T>
    {
        private readonly int _partitionSize;
        private IReadOnlyCollection<T> FullCollection { set; get; }
        private ObservableCollection<T> InternalCollection { set; get; } = new ObservableCollection<T>();
        public IReadOnlyCollection<T> Collection => InternalCollection;
        public int FullCollectionCount => FullCollection.Count;

        public PartitionedCollection(
            IReadOnlyCollection<T> collection,
            int partitionSize)
        {
            this._partitionSize = partitionSize;
            this.FullCollection = collection;

            LoadMoreItems();
        }

        /// <summary>
        /// Appends the next page by skipping the items already shown. For example, 25 source items
        /// with page size 10 show 10, then 20, then 25 items, and the next call returns false. The
        /// source must not be null.
        /// </summary>
        public bool LoadMoreItems()
        {
            if (InternalCollection.Count < FullCollection.Count)
            {
                InternalCollection.AddRange(FullCollection.Skip(InternalCollection.Count).Take(_partitionSize));
                return true;
            }

            return false;
        }

        public void ReassignCollection(
            IReadOnlyCollection<T> collection)
        {
            FullCollection = collection;
            InternalCollection.Clear();
            LoadMoreItems();
        }
    }
}
