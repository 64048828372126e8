/*
 * Supplies the fixed data for the Jolteon mouse to the shared macro control model: its accessory
 * type, control name, button list, hardware key table and module name. Three per-button tables
 * cover the six buttons M1 to M6: an MKey value, a screen position and a display style name. Each
 * table is built on its first read and stored in a field, and every later read returns that same
 * dictionary.
 */
using System.Collections.Generic;
using System.Windows;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Consts;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.MacroItemHelper;

namespace IXVEVO.Omen.AccessoryMouseMacroModuleV3.Models
{
    public class JolteonMacroControlModel : AccessoryMouseMacroControlModelV3
    {
        public override AccessoryType Type => AccessoryType.Mouse_Jolteon;

        public override string ControlName => "JolteonMacroControl";

        /// <summary>
        /// The hardware key for each button comes from the shared table for AccessoryType.Mouse_Jolteon, so
        /// it must agree with Type above.
        /// </summary>
        public override Dictionary<AccessoryMacroPhysicalButton, byte> KeyConvertTable
            => HardwareIndexHelper.MacroHardwareIndexTable[AccessoryType.Mouse_Jolteon];

        /// <summary>
        /// The button list comes from a shared constant, and the tables below have keys only for M1
        /// to M6, so the constant and these tables must name the same buttons.
        /// </summary>
        public override List<AccessoryMacroPhysicalButton> AllButtonCollection => AccessoryMacroConsts.AllButtonCollection_Jolteon;

        public override Dictionary<AccessoryMacroPhysicalButton, MKey> AllButtonCollectionType
        {
            get
            {
                // The ??= only builds the dictionary while the field is null, so a caller that
                // changes the returned dictionary changes what every later read sees.
                _allButtonCollectionType ??= new Dictionary<AccessoryMacroPhysicalButton, MKey>
                {
                    { AccessoryMacroPhysicalButton.Mouse_Jolteon_M1, MKey.LB },
                    { AccessoryMacroPhysicalButton.Mouse_Jolteon_M2, MKey.LE },
                    { AccessoryMacroPhysicalButton.Mouse_Jolteon_M3, MKey.MB },
                    { AccessoryMacroPhysicalButton.Mouse_Jolteon_M4, MKey.UP },
                    { AccessoryMacroPhysicalButton.Mouse_Jolteon_M5, MKey.LT },
                    { AccessoryMacroPhysicalButton.Mouse_Jolteon_M6, MKey.RT }
                };
                return _allButtonCollectionType;
            }
        }

        public override Dictionary<AccessoryMacroPhysicalButton, Point> AllButtonCollectionPos
        {
            get
            {
                // Positions are (x, y) pairs: M1, M5 and M6 share x = 509, M2 and M4 share x =
                // 151, and M3 sits between them at x = 329 with the smallest y of 46.
                _allButtonCollectionPos ??= new Dictionary<AccessoryMacroPhysicalButton, Point>
                {
                    { AccessoryMacroPhysicalButton.Mouse_Jolteon_M1, new Point(509, 145) },
                    { AccessoryMacroPhysicalButton.Mouse_Jolteon_M2, new Point(151, 145) },
                    { AccessoryMacroPhysicalButton.Mouse_Jolteon_M3, new Point(329, 46) },
                    { AccessoryMacroPhysicalButton.Mouse_Jolteon_M4, new Point(151, 243) },
                    { AccessoryMacroPhysicalButton.Mouse_Jolteon_M5, new Point(509, 273) },
                    {
                        AccessoryMacroPhysicalButton.Mouse_Jolteon_M6, new Point(509, 377)
                    }
                };
                return _allButtonCollectionPos;
            }
        }

        protected override Dictionary<AccessoryMacroPhysicalButton, string> AllButtonCollectionStyleName
        {
            get
            {
                // The first three buttons (M1 to M3) get "Top_InfoDisplayStyle" and the last three
                // (M4 to M6) get "Bottom_InfoDisplayStyle", so a new button needs one of these
                // names or another existing style key.
                _allButtonCollectionStyleName ??= new Dictionary<AccessoryMacroPhysicalButton, string>
                {
                    { AccessoryMacroPhysicalButton.Mouse_Jolteon_M1, "Top_InfoDisplayStyle"},
                    { AccessoryMacroPhysicalButton.Mouse_Jolteon_M2, "Top_InfoDisplayStyle"},
                    { AccessoryMacroPhysicalButton.Mouse_Jolteon_M3, "Top_InfoDisplayStyle" },
                    { AccessoryMacroPhysicalButton.Mouse_Jolteon_M4, "Bottom_InfoDisplayStyle"},
                    { AccessoryMacroPhysicalButton.Mouse_Jolteon_M5, "Bottom_InfoDisplayStyle"},
                    { AccessoryMacroPhysicalButton.Mouse_Jolteon_M6, "Bottom_InfoDisplayStyle" }
                };
                return _allButtonCollectionStyleName;
            }
        }

        public override string GaModuleName => GaConstants.AccessoryMouseJolteonModuleName;
    }
}
