/*
 * Maps the macro buttons of each listed accessory type to a one-byte hardware index, and converts
 * a list of button names for one device into those bytes. MacroHardwareIndexTable is a static
 * table that ConverTargetFromEnum reads and other callers can reach. ConverTargetFromEnum parses
 * each name to AccessoryMacroPhysicalButton, looks it up in the device's inner table and keeps
 * only the names it finds. Names that don't parse, or that belong to another device's table, drop
 * out silently rather than raising an error.
 */
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Enums;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.MacroItemHelper
{
    public static class HardwareIndexHelper
    {
        /// <summary>
        /// Keyboard_Woodstock, Keyboard_Woody2, Mouse_Daisy and Mouse_McCree list both generic
        /// names (P1 to P5, M1 to M11) and device-prefixed names with the same byte, so a button
        /// stored under either form converts the same way; e.g. for Mouse_Daisy both M3 and
        /// Mouse_Daisy_M3 give 0x85. Mouse_Daffy2, Mouse_Drake2, Keyboard_Winston and Mouse_Jolteon
        /// list only prefixed names, so a generic name gives no byte for them. On the mice the
        /// bytes don't follow button order: Mouse_McCree M4 is 0x8A while M6 is 0x87.
        /// </summary>
        public static readonly Dictionary<AccessoryType, Dictionary<AccessoryMacroPhysicalButton, byte>> MacroHardwareIndexTable = new Dictionary<AccessoryType, Dictionary<AccessoryMacroPhysicalButton, byte>>()
        {
            {
                AccessoryType.Keyboard_Woodstock,
                new Dictionary<AccessoryMacroPhysicalButton, byte>()
                {
                    { AccessoryMacroPhysicalButton.P1, 0x01 },
                    { AccessoryMacroPhysicalButton.P2, 0x02 },
                    { AccessoryMacroPhysicalButton.P3, 0x03 },
                    { AccessoryMacroPhysicalButton.P4, 0x04 },
                    { AccessoryMacroPhysicalButton.P5, 0x05 },

                    { AccessoryMacroPhysicalButton.Keyboard_Woodstock_P1, 0x01 },
                    { AccessoryMacroPhysicalButton.Keyboard_Woodstock_P2, 0x02 },
                    { AccessoryMacroPhysicalButton.Keyboard_Woodstock_P3, 0x03 },
                    { AccessoryMacroPhysicalButton.Keyboard_Woodstock_P4, 0x04 },
                    { AccessoryMacroPhysicalButton.Keyboard_Woodstock_P5, 0x05 }
                }
            },
            {
                AccessoryType.Keyboard_Woody2,
                new Dictionary<AccessoryMacroPhysicalButton, byte>()
                {
                    { AccessoryMacroPhysicalButton.P1, 0x01 },
                    { AccessoryMacroPhysicalButton.P2, 0x02 },
                    { AccessoryMacroPhysicalButton.P3, 0x03 },
                    { AccessoryMacroPhysicalButton.P4, 0x04 },
                    { AccessoryMacroPhysicalButton.P5, 0x05 },

                    { AccessoryMacroPhysicalButton.Keyboard_Woody2_M1, 0x01 },
                    { AccessoryMacroPhysicalButton.Keyboard_Woody2_M2, 0x02 },
                    { AccessoryMacroPhysicalButton.Keyboard_Woody2_M3, 0x03 },
                    { AccessoryMacroPhysicalButton.Keyboard_Woody2_M4, 0x04 },
                    { AccessoryMacroPhysicalButton.Keyboard_Woody2_M5, 0x05 }
                }
            },
            {
                AccessoryType.Mouse_Daisy,
                new Dictionary<AccessoryMacroPhysicalButton, byte>()
                {
                    { AccessoryMacroPhysicalButton.M1, 0x82 },
                    { AccessoryMacroPhysicalButton.M2, 0x83 },
                    { AccessoryMacroPhysicalButton.M3, 0x85 },
                    { AccessoryMacroPhysicalButton.M4, 0x84 },

                    { AccessoryMacroPhysicalButton.Mouse_Daisy_M1, 0x82 },
                    { AccessoryMacroPhysicalButton.Mouse_Daisy_M2, 0x83 },
                    { AccessoryMacroPhysicalButton.Mouse_Daisy_M3, 0x85 },
                    { AccessoryMacroPhysicalButton.Mouse_Daisy_M4, 0x84 }
                }
            },
            {
                AccessoryType.Mouse_McCree,
                new Dictionary<AccessoryMacroPhysicalButton, byte>()
                {
                    { AccessoryMacroPhysicalButton.M1, 0x81 },
                    { AccessoryMacroPhysicalButton.M2, 0x82 },
                    { AccessoryMacroPhysicalButton.M3, 0x83 },
                    { AccessoryMacroPhysicalButton.M4, 0x8A },
                    { AccessoryMacroPhysicalButton.M5, 0x8B },
                    { AccessoryMacroPhysicalButton.M6, 0x87 },
                    { AccessoryMacroPhysicalButton.M7, 0x86 },
                    { AccessoryMacroPhysicalButton.M8, 0x85 },
                    { AccessoryMacroPhysicalButton.M9, 0x84 },
                    { AccessoryMacroPhysicalButton.M10, 0x89 },
                    { AccessoryMacroPhysicalButton.M11, 0x88 },

                    { AccessoryMacroPhysicalButton.Mouse_McCree_M1, 0x81 },
                    { AccessoryMacroPhysicalButton.Mouse_McCree_M2, 0x82 },
                    { AccessoryMacroPhysicalButton.Mouse_McCree_M3, 0x83 },
                    { AccessoryMacroPhysicalButton.Mouse_McCree_M4, 0x8A },
                    { AccessoryMacroPhysicalButton.Mouse_McCree_M5, 0x8B },
                    { AccessoryMacroPhysicalButton.Mouse_McCree_M6, 0x87 },
                    { AccessoryMacroPhysicalButton.Mouse_McCree_M7, 0x86 },
                    { AccessoryMacroPhysicalButton.Mouse_McCree_M8, 0x85 },
                    { AccessoryMacroPhysicalButton.Mouse_McCree_M9, 0x84 },
                    { AccessoryMacroPhysicalButton.Mouse_McCree_M10, 0x89 },
                    { AccessoryMacroPhysicalButton.Mouse_McCree_M11, 0x88 }
                }
            },
            {
                AccessoryType.Mouse_Daffy2,
                new Dictionary<AccessoryMacroPhysicalButton, byte>()
                {
                    { AccessoryMacroPhysicalButton.Mouse_Daffy2_M1, 0x81 },
                    { AccessoryMacroPhysicalButton.Mouse_Daffy2_M2, 0x82 },
                    { AccessoryMacroPhysicalButton.Mouse_Daffy2_M3, 0x83 },
                    { AccessoryMacroPhysicalButton.Mouse_Daffy2_M4, 0x86 },
                    { AccessoryMacroPhysicalButton.Mouse_Daffy2_M5, 0x85 },
                    { AccessoryMacroPhysicalButton.Mouse_Daffy2_M6, 0x84 },
                }
            },
            {
                AccessoryType.Mouse_Drake2,
                new Dictionary<AccessoryMacroPhysicalButton, byte>()
                {
                    { AccessoryMacroPhysicalButton.Mouse_Drake2_M1, 0x81 },
                    { AccessoryMacroPhysicalButton.Mouse_Drake2_M2, 0x82 },
                    { AccessoryMacroPhysicalButton.Mouse_Drake2_M3, 0x83 },
                    { AccessoryMacroPhysicalButton.Mouse_Drake2_M4, 0x86 },
                    { AccessoryMacroPhysicalButton.Mouse_Drake2_M5, 0x85 },
                    { AccessoryMacroPhysicalButton.Mouse_Drake2_M6, 0x84 },
                }
            },
            {
                AccessoryType.Keyboard_Winston,
                new Dictionary<AccessoryMacroPhysicalButton, byte>()
                {
                    { AccessoryMacroPhysicalButton.Keyboard_Winston_P1, 0x01 },
                    { AccessoryMacroPhysicalButton.Keyboard_Winston_P2, 0x02 },
                    { AccessoryMacroPhysicalButton.Keyboard_Winston_P3, 0x03 },
                    { AccessoryMacroPhysicalButton.Keyboard_Winston_P4, 0x04 },
                    { AccessoryMacroPhysicalButton.Keyboard_Winston_P5, 0x05 },
                }
            },
            {
                AccessoryType.Mouse_Jolteon,
                new Dictionary<AccessoryMacroPhysicalButton, byte>()
                {
                    { AccessoryMacroPhysicalButton.Mouse_Jolteon_M1, 0x81 },
                    { AccessoryMacroPhysicalButton.Mouse_Jolteon_M2, 0x82 },
                    { AccessoryMacroPhysicalButton.Mouse_Jolteon_M3, 0x83 },
                    { AccessoryMacroPhysicalButton.Mouse_Jolteon_M4, 0x86 },
                    { AccessoryMacroPhysicalButton.Mouse_Jolteon_M5, 0x85 },
                    { AccessoryMacroPhysicalButton.Mouse_Jolteon_M6, 0x84 },
                }
            },
        };

        /// <summary>
        /// Returns bytes in the order of targets, one for each name that parses and has an entry
        /// for deviceType, with no de-duplication; e.g. Mouse_Daffy2 with ["Mouse_Daffy2_M4", "M1",
        /// "Mouse_Daffy2_M4"] gives [0x86, 0x86], because M1 has no entry in that device's table. A
        /// null targets list throws when enumerated, but only once the device type is found.
        /// </summary>
        public static List<byte> ConverTargetFromEnum(AccessoryType deviceType, List<string> targets)
        {
            List<byte> buttons = new List<byte>();

            // A device type missing from the table gives an empty list, the same result as when no
            // name matches, so callers can't tell the two cases apart.
            if (!MacroHardwareIndexTable.ContainsKey(deviceType))
            {
                return buttons;
            }

            var table = MacroHardwareIndexTable[deviceType];
            foreach (string t in targets)
            {
                // Only a placeholder; TryParse overwrites it, and when parsing fails the && skips
                // the table lookup.
                var button = AccessoryMacroPhysicalButton.P1;
                // This TryParse overload is case-sensitive and also accepts numeric strings, which
                // yield a byte only if the resulting value is a key in the table.
                if (System.Enum.TryParse<AccessoryMacroPhysicalButton>(t, out button) && table.ContainsKey(button))
                {
                    buttons.Add(table[button]);
                }
            }

            return buttons;
        }
    }
}
