/*
 * Orders strings longest first with nulls last, so a sorted list of URL fragments is scanned from
 * most to least specific.
 */
using System.Collections.Generic;

namespace IXVEVO.Omen.WeGame.Utilities
{
    internal sealed class StringLengthDescendingComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            if (x is null && y is null)
            {
                return 0;
            }

            if (x is null)
            {
                return 1;
            }

            if (y is null || x.Length > y.Length)
            {
                return -1;
            }

            if (x.Length < y.Length)
            {
                return 1;
            }

            // Equal lengths fall back to ordinal order, e.g. "ab" before "ac", so only identical
            // strings compare equal.
            return string.CompareOrdinal(x, y);
        }
    }
}
