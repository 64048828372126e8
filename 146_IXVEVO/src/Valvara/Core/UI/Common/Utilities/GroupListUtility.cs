/*
 * Sorts an observable collection of groups in place by ascending Id with a bubble sort.
 * Out-of-order neighbours are swapped by removing and re-inserting, so bound views see each move
 * as it happens.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.Core.UI.Common.Utilities
{
    public static class GroupListUtility
    {
        public static void SortGroupList(ObservableCollection<ExpandableListGroup> list)
        {
            // After each outer pass, the largest remaining Id has bubbled to index i, so the inner
            // loop shrinks by one.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                for (int j = 1; j <= i; j++)
                {
                    ExpandableListGroup o1 = list[j - 1];
                    ExpandableListGroup o2 = list[j];
                    if (o1.Id > o2.Id)
                    {
                        // Removing o1 at j-1 shifts o2 down to j-1. Inserting o1 at j completes
                        // the swap.
                        list.Remove(o1);
                        list.Insert(j, o1);
                    }
                }
            }
        }
    }
}
