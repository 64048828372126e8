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
        public override AccessoryType Type => AccessoryType.HCB;

        public override string ControlName => "JolteonMacroControl";

        /// <summary>
        /// The hardware key for each button comes from the shared table for AccessoryType.HCB, so
        /// it must agree with Type above.
        /// </summary>
        public override Dictionary<AccessoryMacroPhysicalButton, byte> KeyConvertTable
            => HardwareIndexHelper.MacroHardwareIndexTable[AccessoryType.HCB];

        public override List<AccessoryMacroPhysicalButton> AllButtonCollection => AccessoryMacroConsts.AllButtonCollection_Jolteon;

        public override Dictionary<AccessoryMacroPhysicalButton, MKey> AllButtonCollectionType
        {
            get
            {
                // Built once on first read and cached, so every caller shares the same dictionary
                // instance. The keys must match the buttons in AllButtonCollection.
                _allButtonCollectionType ??= new Dictionary<AccessoryMacroPhysicalButton, MKey>
                {
                    { AccessoryMacroPhysicalButton.RightButton, MKey.LB },
                    { AccessoryMacroPhysicalButton.LeftButton, MKey.LE },
                    { AccessoryMacroPhysicalButton.ScrollWheelButton, MKey.MB },
                    { AccessoryMacroPhysicalButton.SideButton1, MKey.UP },
                    { AccessoryMacroPhysicalButton.SideButton2, MKey.LT },
                    { AccessoryMacroPhysicalButton.Dpi, MKey.RT }
                };
                return _allButtonCollectionType;
            }
        }

        public override Dictionary<AccessoryMacroPhysicalButton, Point> AllButtonCollectionPos
        {
            get
            {
                // These are coordinates on the mouse picture. Left-column buttons sit at x=151 and
                // right-column ones at x=509, and the scroll wheel sits centred at x=329 near the
                // top.
                _allButtonCollectionPos ??= new Dictionary<AccessoryMacroPhysicalButton, Point>
                {
                    { AccessoryMacroPhysicalButton.RightButton, new Point(509, 145) },
                    { AccessoryMacroPhysicalButton.LeftButton, new Point(151, 145) },
                    { AccessoryMacroPhysicalButton.ScrollWheelButton, new Point(329, 46) },
                    { AccessoryMacroPhysicalButton.SideButton1, new Point(151, 243) },
                    { AccessoryMacroPhysicalButton.SideButton2, new Point(509, 273) },
                    {
                        AccessoryMacroPhysicalButton.Dpi, new Point(509, 377)
                    }
                };
                return _allButtonCollectionPos;
            }
        }

        protected override Dictionary<AccessoryMacroPhysicalButton, string> AllButtonCollectionStyleName
        {
            get
            {
                // Buttons drawn on the upper part of the picture use the top label style, and the
                // lower ones use the bottom style. Each name must exist as a key in the loaded
                // style resources.
                _allButtonCollectionStyleName ??= new Dictionary<AccessoryMacroPhysicalButton, string>
                {
                    { AccessoryMacroPhysicalButton.RightButton, "Top_InfoDisplayStyle"},
                    { AccessoryMacroPhysicalButton.LeftButton, "Top_InfoDisplayStyle"},
                    { AccessoryMacroPhysicalButton.ScrollWheelButton, "Top_InfoDisplayStyle" },
                    { AccessoryMacroPhysicalButton.SideButton1, "Bottom_InfoDisplayStyle"},
                    { AccessoryMacroPhysicalButton.SideButton2, "Bottom_InfoDisplayStyle"},
                    { AccessoryMacroPhysicalButton.Dpi, "Bottom_InfoDisplayStyle" }
                };
                return _allButtonCollectionStyleName;
            }
        }

        public override string GaModuleName => GaConstants.AccessoryMouseJolteonModuleName;
    }
}
