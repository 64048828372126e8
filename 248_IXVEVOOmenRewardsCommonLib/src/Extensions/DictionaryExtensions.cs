/*
 * Copies every source entry into the destination, overwriting values whose keys already exist, and
 * returns the same destination instance for chaining.
 */
using System.Collections.Generic;

namespace IXVEVO.Omen.RewardsCommonLib.Extensions
{
    public static class DictionaryExtensions
    {
        public static IDictionary<TKey, TValue> Merge<TKey, TValue>( this IDictionary<TKey, TValue> destination, IDictionary<TKey, TValue> source )
        {
            foreach ( KeyValuePair<TKey, TValue> s in source )
            {
                destination[s.Key] = s.Value;
            }

            return destination;
        }
    }
}
