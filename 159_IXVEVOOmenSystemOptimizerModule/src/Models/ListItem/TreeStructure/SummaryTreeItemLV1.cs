/*
 * Builds a summary copy of a middle-level group. Checked or partly checked leaves are wrapped as
 * summary leaves, and the group's size is rebuilt from them. That size picks a state, which is the
 * key for the description and icon tables. A leafless group is graded as a single item.
 */
using IXVEVO.Omen.SystemOptimizerModule.Properties;
using log4net;
using SystemCleanerLib.CommonUtilities;

namespace IXVEVO.Omen.SystemOptimizerModule.Models.ListItem.TreeStructure
{
    public class SummaryTreeItemLV1 : TreeItemLV1
    {
        public SummaryTreeItemLV1(TreeItemLV1 origin)
        {
            MenuName = origin.MenuName;
            StrIcon = origin.StrIcon;
            MenuImage = "pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/icon_item_done.png";

            // A group without leaves takes the origin's size; the summing below only applies
            // to groups with leaves.
            if (origin.ListData_LV2.Count == 0)
            {
                Size = origin.Size;
            }

            foreach(var item in origin.ListData_LV2)
            {
                if (item.IsItemChecked != false)
                {
                    var child = new SummaryTreeItemLeaf(item, true);
                    ListData_LV2.Add(child);
                }
            }


            // Only the kept leaves are summed, so a group whose leaves were all unchecked gets a
            // size built from 0 and a DONE state.
            long lSize = 0;
            foreach (var item in ListData_LV2)
            {
                lSize += item.GetChildsSize();
            }
            if (origin.ListData_LV2.Count != 0)
            {
                Size = SizeCaculateUtility.ConvertSizePresent(lSize, 2);
            }
            StrMemoryUsage = Size.ShowString;
     
            State = Size.ActualSize > 0 ? SummaryPageState.PARENT_CLAEN_FAIL : SummaryPageState.PARENT_CLAEN_DONE;
            // A leafless group gets ITEM_ states instead of PARENT_ ones; example: a leafless
            // group whose size is 0 becomes ITEM_CLAEN_DONE.
            if (origin.ListData_LV2.Count == 0)
            {
                State = Size.ActualSize > 0 ? SummaryPageState.ITEM_CLAEN_FAIL : SummaryPageState.ITEM_CLAEN_DONE;
            }

            MenuDescription = SystemOptimizerConsts.SummaryDescriptionTable_Cleanup[State];
            MenuImage = SystemOptimizerConsts.SummaryIconTable[State];

            // Carries over the open-folder flag and data, so the summary row offers the same
            // open-folder action as the origin.
            IsShowOpenFolder = origin.IsShowOpenFolder;
            FData.OpenFolderData= origin.FData.OpenFolderData;
        }
    }
}
