/*
 * Outcome states used as keys into the summary description and icon tables. Summary rows with
 * children take PARENT_ values, and leafless groups take ITEM_ values.
 */
using IXVEVO.Omen.SystemOptimizerModule.Properties;
using static IXVEVO.Omen.SystemOptimizerModule.Models.ListItem.TreeStructure.SummaryTreeItemLV1;

namespace IXVEVO.Omen.SystemOptimizerModule.Models
{
    public enum SummaryPageState
    {
        NONE,
        PARENT_CLAEN_DONE,
        PARENT_CLAEN_FAIL,
        ITEM_CLAEN_DONE,
        ITEM_CLAEN_FAIL,
        ITEM_CLAEN_SIZE,
        ITEM_CLAEN_NO_SIZE
    }
}
