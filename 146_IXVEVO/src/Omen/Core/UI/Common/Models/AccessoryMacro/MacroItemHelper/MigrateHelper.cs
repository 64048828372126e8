/*
 * Works out which accessory a stored macro button belongs to and maps generic button names to
 * device-specific ones. GetTargetDevice takes the device from the button string when that string
 * names one, and otherwise from the storage root. The result selects the inner dictionary of
 * MacroTargetMigrateTable, which gives the device's own button for a generic P or M button.
 */
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Enums;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.MacroItemHelper
{
    public static class MigrateHelper
    {
        public static AccessoryType GetTargetDevice(string storageRootPath, string appliedBtnString)
        {
            // Enum.GetValues lists values in underlying-number order, and the first type whose
            // name occurs anywhere in the string wins. So Keyboard_Woodstock_P1 matches through
            // its Keyboard_Woodstock prefix unless an earlier type's name also occurs in it.
            var enValues = System.Enum.GetValues(typeof(AccessoryType));
            foreach (var item in enValues)
            {
                if (appliedBtnString.Contains(item.ToString()))
                {
                    return (AccessoryType)item;
                }
            } 
            // An ordinal, case-sensitive test for a capital P: the two keyboard roots map it to a
            // keyboard, but under any other root the string falls through to the mouse rules
            // below.
            if (appliedBtnString.Contains("P"))
            {
                if (storageRootPath.Equals("AccMacros"))
                {
                    return AccessoryType.Keyboard_Woodstock;
                }
                else if (storageRootPath.Equals("AccMacrosV2"))
                {
                    return AccessoryType.Keyboard_Woody2;
                }
            }
            // Everything left defaults to a mouse: AccMacros gives Mouse_Daisy and any other root,
            // unknown ones included, gives Mouse_McCree. E.g. "M3" under "AccMacrosV2" gives
            // Mouse_McCree when no type name occurs in it.
            if (storageRootPath.Equals("AccMacros"))
            {
                return AccessoryType.Mouse_Daisy;
            }
            else
            {
                return AccessoryType.Mouse_McCree;
            }

        }

        /// <summary>
        /// Uses the enum member's name as the string, so the same substring rules apply.
        /// </summary>
        public static AccessoryType GetTargetDevice(string storageRootPath, AccessoryMacroPhysicalButton appliedBtnString)
        {
            return GetTargetDevice(storageRootPath, appliedBtnString.ToString());
        }

        /// <summary>
        /// Keyed first by device, then by generic button. The keyboards take P1–P5, with Woody2
        /// mapping them to M-named buttons; Mouse_Daisy takes M1–M4 and Mouse_McCree M1–M11. A
        /// button outside a device's set makes the indexer throw KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<AccessoryType, Dictionary<AccessoryMacroPhysicalButton, AccessoryMacroPhysicalButton>> MacroTargetMigrateTable = new Dictionary<AccessoryType, Dictionary<AccessoryMacroPhysicalButton, AccessoryMacroPhysicalButton>>() {
            {AccessoryType.Keyboard_Woodstock , new Dictionary<AccessoryMacroPhysicalButton, AccessoryMacroPhysicalButton>(){
                {AccessoryMacroPhysicalButton.P1, AccessoryMacroPhysicalButton.Keyboard_Woodstock_P1 },
                {AccessoryMacroPhysicalButton.P2, AccessoryMacroPhysicalButton.Keyboard_Woodstock_P2 },
                {AccessoryMacroPhysicalButton.P3, AccessoryMacroPhysicalButton.Keyboard_Woodstock_P3 },
                {AccessoryMacroPhysicalButton.P4, AccessoryMacroPhysicalButton.Keyboard_Woodstock_P4 },
                {AccessoryMacroPhysicalButton.P5, AccessoryMacroPhysicalButton.Keyboard_Woodstock_P5 },
            }},
            {AccessoryType.Keyboard_Woody2 , new Dictionary<AccessoryMacroPhysicalButton, AccessoryMacroPhysicalButton>(){
                {AccessoryMacroPhysicalButton.P1, AccessoryMacroPhysicalButton.Keyboard_Woody2_M1 },
                {AccessoryMacroPhysicalButton.P2, AccessoryMacroPhysicalButton.Keyboard_Woody2_M2 },
                {AccessoryMacroPhysicalButton.P3, AccessoryMacroPhysicalButton.Keyboard_Woody2_M3 },
                {AccessoryMacroPhysicalButton.P4, AccessoryMacroPhysicalButton.Keyboard_Woody2_M4 },
                {AccessoryMacroPhysicalButton.P5, AccessoryMacroPhysicalButton.Keyboard_Woody2_M5 },
            }},
            {AccessoryType.Mouse_Daisy , new Dictionary<AccessoryMacroPhysicalButton, AccessoryMacroPhysicalButton>(){
                {AccessoryMacroPhysicalButton.M1, AccessoryMacroPhysicalButton.Mouse_Daisy_M1 },
                {AccessoryMacroPhysicalButton.M2, AccessoryMacroPhysicalButton.Mouse_Daisy_M2 },
                {AccessoryMacroPhysicalButton.M3, AccessoryMacroPhysicalButton.Mouse_Daisy_M3 },
                {AccessoryMacroPhysicalButton.M4, AccessoryMacroPhysicalButton.Mouse_Daisy_M4 },
            }},
            {AccessoryType.Mouse_McCree , new Dictionary<AccessoryMacroPhysicalButton, AccessoryMacroPhysicalButton>(){
                {AccessoryMacroPhysicalButton.M1, AccessoryMacroPhysicalButton.Mouse_McCree_M1 },
                {AccessoryMacroPhysicalButton.M2, AccessoryMacroPhysicalButton.Mouse_McCree_M2 },
                {AccessoryMacroPhysicalButton.M3, AccessoryMacroPhysicalButton.Mouse_McCree_M3 },
                {AccessoryMacroPhysicalButton.M4, AccessoryMacroPhysicalButton.Mouse_McCree_M4 },
                {AccessoryMacroPhysicalButton.M5, AccessoryMacroPhysicalButton.Mouse_McCree_M5 },
                {AccessoryMacroPhysicalButton.M6, AccessoryMacroPhysicalButton.Mouse_McCree_M6 },
                {AccessoryMacroPhysicalButton.M7, AccessoryMacroPhysicalButton.Mouse_McCree_M7 },
                {AccessoryMacroPhysicalButton.M8, AccessoryMacroPhysicalButton.Mouse_McCree_M8 },
                {AccessoryMacroPhysicalButton.M9, AccessoryMacroPhysicalButton.Mouse_McCree_M9 },
                {AccessoryMacroPhysicalButton.M10, AccessoryMacroPhysicalButton.Mouse_McCree_M10 },
                {AccessoryMacroPhysicalButton.M11, AccessoryMacroPhysicalButton.Mouse_McCree_M11 },
            }},
        };



    }
}
