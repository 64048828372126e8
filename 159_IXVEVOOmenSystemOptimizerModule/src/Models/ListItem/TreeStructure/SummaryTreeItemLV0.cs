/*
 * Builds a summary copy of a top-level cleanup node from the checked part of the origin tree, then
 * grades it by the size left over.
 */
namespace IXVEVO.Omen.SystemOptimizerModule.Models.ListItem.TreeStructure
{
    public class SummaryTreeItemLV0 : TreeItemLV0
    {
        public SummaryTreeItemLV0(TreeItemLV0 origin)
        {
            MenuName = origin.MenuName;
            StrIcon = origin.StrIcon;

            foreach(var item in origin.ListData_LV1)
            {
                // A test of != false keeps both checked and partly checked (null) groups and drops
                // unchecked ones from the summary.
                if (item.IsItemChecked != false)
                {
                    var child = new SummaryTreeItemLV1(item);
                    ListData_LV1.Add(child);
                }
            }

            long lSize = 0;
            foreach (var item in ListData_LV1)
            {
                lSize += item.GetChildsSize();
            }
            Size = SystemCleanerLib.CommonUtilities.SizeCaculateUtility.ConvertSizePresent(lSize, 2);
            StrMemoryUsage = Size.ShowString;

            // Any size still left in the kept groups marks the node FAIL, and zero marks it DONE;
            // this state is the key for both lookup tables below.
            State = Size.ActualSize>0? SummaryPageState.PARENT_CLAEN_FAIL: SummaryPageState.PARENT_CLAEN_DONE;

            MenuDescription = SystemOptimizerConsts.SummaryDescriptionTable_Cleanup[State];
            MenuImage = SystemOptimizerConsts.SummaryIconTable[State];

        }
    }
}
