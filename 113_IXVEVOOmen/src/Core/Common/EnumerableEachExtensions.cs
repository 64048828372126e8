using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Common
{
    public static class EnumerableEachExtensions
    {
        /// <summary>
        /// Runs the action once for every item, in enumeration order.
        /// </summary>
        public static void Each<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}
