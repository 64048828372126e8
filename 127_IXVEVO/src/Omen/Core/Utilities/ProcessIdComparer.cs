/*
 * Treats two Process objects as equal when both are null or both have the same Id, so separate
 * instances for one running process count as one in hash sets and Distinct; null hashes to 0.
 */
using System.Collections.Generic;
using System.Diagnostics;


namespace IXVEVO.Omen.Core.Utilities
{
    public class ProcessIdComparer : IEqualityComparer<Process>
    {
        public bool Equals(Process x, Process y)
        {
            return (x == null && y == null) ||
                (x != null && y != null && x.Id == y.Id);
        }

        public int GetHashCode(Process obj)
        {
            if (obj == null)
            {
                return 0;
            }

            return obj.Id.GetHashCode();
        }
    }
}
