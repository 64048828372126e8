/*
 * Holds a selected zone item and an all-keys key item together.
 */
namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class KBLightingInfoValue
    {
        public SelectedZoneMenuItem curcolor { get; set; }

        public AllKeysKeyMenuItem curKeyItem { get; set; }
    }
}
