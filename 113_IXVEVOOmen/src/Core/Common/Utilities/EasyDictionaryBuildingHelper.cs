using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    /// <summary>
    /// Builds a lookup between the members of two enums by their position in value order.
    /// </summary>
    public static class EasyDictionaryBuildingHelper<TKey, TValue>
        where TKey : struct, Enum
        where TValue : struct, Enum
    {
        /// <summary>
        /// Pairs the n-th member of TKey with the n-th member of TValue (both in value order, aliases
        /// counted once). With reverse, the n-th member of TKey is paired with the n-th member of
        /// TValue counted from the end (e.g. ascending UI rates against descending device levels).
        /// Members beyond the shorter enum are left out.
        /// </summary>
        public static Dictionary<TKey, TValue> EnumDictionaryBuilder(bool reverse)
        {
            var keys = Enum.GetValues(typeof(TKey)).Cast<TKey>().Distinct().ToList();
            var values = Enum.GetValues(typeof(TValue)).Cast<TValue>().Distinct().ToList();
            if (reverse)
            {
                values.Reverse();
            }

            var result = new Dictionary<TKey, TValue>();
            int count = Math.Min(keys.Count, values.Count);
            for (int i = 0; i < count; i++)
            {
                result.Add(keys[i], values[i]);
            }
            return result;
        }
    }
}
