/*
 * Builds a summary copy of a two-level node, keeping checked or partly checked leaves, then grades
 * the node.
 */
namespace IXVEVO.Omen.SystemOptimizerModule.Models.ListItem.TreeStructure
{
    public class SummaryTreeItemLV0_2Layer : TreeItemLV0_2Layer
    {
        public SummaryTreeItemLV0_2Layer(TreeItemLV0_2Layer origin)
        {
            MenuName = origin.MenuName;
            StrMemoryUsage = origin.StrMemoryUsage;
            // Size is copied rather than recomputed, so the state below reflects the origin's own
            // size, not the kept leaves.
            Size = origin.Size;
            StrIcon = origin.StrIcon;

            foreach (var item in origin.ListData_LV1)
            {
                if (item.IsItemChecked != false)
                {
                    var child = new SummaryTreeItemLeaf(item, false);
                    ListData_LV1.Add(child);
                }
            }

            State = Size.ActualSize > 0 ? SummaryPageState.PARENT_CLAEN_FAIL : SummaryPageState.PARENT_CLAEN_DONE;
            // Descriptions come from the tweaks table, not the cleanup table used by the
            // three-level summaries.
            MenuDescription = SystemOptimizerConsts.SummaryDescriptionTable_Tweaks[State];
            MenuImage = SystemOptimizerConsts.SummaryIconTable[State];

        }
    }
}
