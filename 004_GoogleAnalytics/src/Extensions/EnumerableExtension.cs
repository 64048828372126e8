/*
 * Splits a sequence into arrays of at most the given size, the last possibly shorter. Chunk checks
 * its arguments at the call, then returns ChunkIterator, which reads the source lazily.
 */
using System;
using System.Collections.Generic;

namespace GoogleAnalytics.Extensions
{
    internal static class EnumerableExtension
    {
        public static IEnumerable<TSource[]> Chunk<TSource>(this IEnumerable<TSource> source, int size)
        {
            if (source == null)
            {
                throw new ArgumentNullException("IEnumerable object is null.");
            }

            if (size < 1)
            {
                throw new ArgumentOutOfRangeException("Chunk size is out of range.");
            }

            return ChunkIterator(source, size);
        }

        private static IEnumerable<TSource[]> ChunkIterator<TSource>(IEnumerable<TSource> source, int size)
        {
            using (IEnumerator<TSource> e = source.GetEnumerator())
            {
                if (e.MoveNext())
                {
                    // Only the first buffer starts small (at most 4 slots), so a large size
                    // doesn't allocate fully for a short source.
                    int arraySize = Math.Min(size, 4);
                    int i;
                    do
                    {
                        var array = new TSource[arraySize];
                        array[0] = e.Current;
                        i = 1;
                        if (size != array.Length)
                        {
                            for (; i < size && e.MoveNext(); i++)
                            {
                                if (i >= array.Length)
                                {
                                    // Doubles in uint so it can't overflow, capped at size; for
                                    // size 20 the buffer grows 4, 8, 16, 20.
                                    arraySize = (int)Math.Min((uint)size, 2 * (uint)array.Length);

                                    Array.Resize(ref array, arraySize);
                                }

                                array[i] = e.Current;
                            }
                        }
                        else
                        {
                            // Taken when the buffer already fits a full chunk: size 4 or less, or
                            // any later chunk, since arraySize keeps its grown value.
                            for (TSource[] local = array; i < local.Length && e.MoveNext(); i++)
                            {
                                local[i] = e.Current;
                            }
                        }

                        // Trims a short final chunk; 7 items with size 5 yield 5, then 2.
                        if (i != array.Length)
                        {
                            Array.Resize(ref array, i);
                        }

                        // A full chunk means more items may follow; a short one means the source
                        // ran out, so the loop ends.
                        yield return array;
                    }
                    while (i >= size && e.MoveNext());
                }
            }
        }
    }
}
