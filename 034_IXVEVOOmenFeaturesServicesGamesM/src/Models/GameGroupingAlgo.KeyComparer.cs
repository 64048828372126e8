using System;

namespace IXVEVO.Omen.Features.Services.Games.Module.Models
{
    internal partial class GameGroupingAlgo
    {
        private partial class KeyComparer<T> where T : IComparable
        {
            /// <summary>
            /// Orders group headings by their natural order, with the Unknown and None headings
            /// (the entries of _list) after all others, in the order _list gives them.
            /// </summary>
            public int Compare(T x, T y)
            {
                var xIndex = _list.IndexOf(x as string);
                var yIndex = _list.IndexOf(y as string);
                if (xIndex >= 0 || yIndex >= 0)
                {
                    if (xIndex < 0)
                    {
                        return -1;
                    }
                    if (yIndex < 0)
                    {
                        return 1;
                    }
                    return xIndex.CompareTo(yIndex);
                }
                if (x == null)
                {
                    return y == null ? 0 : -1;
                }
                return x.CompareTo(y);
            }
        }
    }
}
