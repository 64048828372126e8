using System.Collections.Generic;
using System.Linq;

namespace  IXVEVO.Omen.Core.Common.Utilities
{
    public static class ListExtensions
    {
        /// <summary>
        /// Breaking lists into smaller chunks
        /// can be used as taskGroups
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source">generic list</param>
        /// <param name="chunkSize">5,6,10,nChunks</param>
        /// <returns></returns>
        public static List<List<T>> ChunkBy<T>(this List<T> source, int chunkSize)
        {
            // Index divided by chunkSize picks the group. With 7 items and chunkSize 3 the result
            // is [0-2], [3-5], [6]. Order is kept. A chunkSize of zero throws
            // DivideByZeroException.
            return source
                .Select((x, i) => new { Index = i, Value = x })
                .GroupBy(x => x.Index / chunkSize)
                .Select(x => x.Select(v => v.Value).ToList())
                .ToList();
        }
    }
}
