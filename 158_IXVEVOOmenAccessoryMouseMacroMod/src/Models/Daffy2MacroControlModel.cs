/*
 * Configures the Daffy2 mouse for the base macro control model. It declares six macro buttons, M1
 * through M6, and gives each one a key type, a canvas point and a display style name. The base
 * class combines the points and style names into margin styles. The conversion table and button
 * list come from shared static tables. Each of the three per-button dictionaries is built on its
 * first read and stored in a base field.
 */
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.MacroItemHelper;
using System.Collections.Generic;
using System.Windows;
using IXVEVO.Omen.Core.UI.Common.Consts;

namespace IXVEVO.Omen.AccessoryMouseMacroModuleV3.Models;

public class Daffy2MacroControlModel : AccessoryMouseMacroControlModelV3
{
    public override AccessoryType Type => AccessoryType.Daffy2;
    public override string ControlName => "Daffy2MacroControl";
    /// <summary>
    /// Looked up in the shared hardware index table on every read, not cached here.
    /// </summary>
    public override Dictionary<AccessoryMacroPhysicalButton, byte> KeyConvertTable => HardwareIndexHelper.MacroHardwareIndexTable[AccessoryType.Daffy2];
    public override List<AccessoryMacroPhysicalButton> AllButtonCollection => AccessoryMacroConsts.AllButtonCollection_Daffy2;
    public override Dictionary<AccessoryMacroPhysicalButton, MKey> AllButtonCollectionType
    {
        get
        {
            // Maps each Daffy2 physical button to the generic macro key with the same number. The
            // dictionary is stored in the base field, so later reads return this same dictionary.
            _allButtonCollectionType ??= new()
            {
                { AccessoryMacroPhysicalButton.Mouse_Daffy2_M1, MKey.M1 },
                { AccessoryMacroPhysicalButton.Mouse_Daffy2_M2, MKey.M2 },
                { AccessoryMacroPhysicalButton.Mouse_Daffy2_M3, MKey.M3 },
                { AccessoryMacroPhysicalButton.Mouse_Daffy2_M4, MKey.M4 },
                { AccessoryMacroPhysicalButton.Mouse_Daffy2_M5, MKey.M5 },
                { AccessoryMacroPhysicalButton.Mouse_Daffy2_M6, MKey.M6 },
            };
            return _allButtonCollectionType;
        }
    }

    public override Dictionary<AccessoryMacroPhysicalButton, Point> AllButtonCollectionPos
    {
        get
        {
            // These points become margins in the base style builder. M3 at (329, 46) gets top 46
            // and right 329. M1 and M5 share X 509, so they line up one above the other.
            _allButtonCollectionPos ??= new()
            {
                { AccessoryMacroPhysicalButton.Mouse_Daffy2_M1, new Point(509, 145) },
                { AccessoryMacroPhysicalButton.Mouse_Daffy2_M2, new Point(151, 145) },
                { AccessoryMacroPhysicalButton.Mouse_Daffy2_M3, new Point(329, 46) },
                { AccessoryMacroPhysicalButton.Mouse_Daffy2_M4, new Point(151, 248) },
                { AccessoryMacroPhysicalButton.Mouse_Daffy2_M5, new Point(509, 273) },
                { AccessoryMacroPhysicalButton.Mouse_Daffy2_M6, new Point(509, 377) },
            };
            return _allButtonCollectionPos;
        }
    }
    protected override Dictionary<AccessoryMacroPhysicalButton, string> AllButtonCollectionStyleName
    {
        get
        {
            // M1 to M3 use the top info style and M4 to M6 the bottom one. The keys must match the
            // position table exactly, because the base indexes this dictionary with every position
            // key.
            _allButtonCollectionStyleName ??= new()
            {
                { AccessoryMacroPhysicalButton.Mouse_Daffy2_M1, "Top_InfoDisplayStyle" },
                { AccessoryMacroPhysicalButton.Mouse_Daffy2_M2, "Top_InfoDisplayStyle" },
                { AccessoryMacroPhysicalButton.Mouse_Daffy2_M3, "Top_InfoDisplayStyle" },
                { AccessoryMacroPhysicalButton.Mouse_Daffy2_M4, "Bottom_InfoDisplayStyle" },
                { AccessoryMacroPhysicalButton.Mouse_Daffy2_M5, "Bottom_InfoDisplayStyle" },
                { AccessoryMacroPhysicalButton.Mouse_Daffy2_M6, "Bottom_InfoDisplayStyle" },
            };
            return _allButtonCollectionStyleName;
        }
    }
    public override string GaModuleName => GaConstants.AccessoryMouseDaffy2ModuleName;
}
