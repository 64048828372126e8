/*
 * Snapshot of a cleanup item for the summary page. It copies the item's display fields and picks
 * state, description and icon according to whether any size was reclaimed.
 */
using System.Windows;
using SystemCleanerLib.CommonUtilities;

namespace IXVEVO.Omen.SystemOptimizerModule.Models
{
    public class SummaryTreeItemLeaf : CleanItem
    {
        public SummaryTreeItemLeaf(CleanItem origin, bool isCleanup = true)
        {
            MenuName = origin.MenuName;
            StrMemoryUsage = origin.StrMemoryUsage;
            Size = origin.Size;
            StrIcon = origin.StrIcon;
            MenuNameSplit = origin.MenuNameSplit;
            StrDescription = origin.StrDescription;
            // Rows without a split name are disabled.
            MenuEnabled = string.IsNullOrEmpty(MenuNameSplit) ? false : true;

            // For example, an ActualSize of 0 gives ITEM_CLAEN_NO_SIZE and anything above 0 gives
            // ITEM_CLAEN_SIZE; isCleanup then picks the cleanup or the tweaks description table.
            State = (Size.ActualSize > 0) ? SummaryPageState.ITEM_CLAEN_SIZE : SummaryPageState.ITEM_CLAEN_NO_SIZE;

            IsShowOpenFolder = origin.IsShowOpenFolder;
            FData.OpenFolderData = origin.FData.OpenFolderData;

            if (isCleanup == true)
                MenuDescription = SystemOptimizerConsts.SummaryDescriptionTable_Cleanup[State];
            else
                MenuDescription = SystemOptimizerConsts.SummaryDescriptionTable_Tweaks[State];

            MenuImage = SystemOptimizerConsts.SummaryIconTable[State];
        }
    }

}
