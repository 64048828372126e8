/*
 * Physical macro buttons, numbered in declaration order from P1 = 0. The attribute marks None as
 * the default.
 */
using System.ComponentModel;

namespace IXVEVO.Omen.Core.UI.Common.Enums
{
    /// <summary>
    /// DefaultValue is metadata only. default(AccessoryMacroPhysicalButton) is still 0, which is
    /// P1, not None.
    /// </summary>
    [DefaultValue(AccessoryMacroPhysicalButton.None)]
    public enum AccessoryMacroPhysicalButton
    {
        P1 = 0,
        P2,
        P3,
        P4,
        P5,
        M1,
        M2,
        M3,
        M4,
        M5,
        M6,
        M7,
        M8,
        M9,
        M10,
        M11,
        Keyboard_Woodstock_P1,
        Keyboard_Woodstock_P2,
        Keyboard_Woodstock_P3,
        Keyboard_Woodstock_P4,
        Keyboard_Woodstock_P5,
        Keyboard_Woody2_M1,
        Keyboard_Woody2_M2,
        Keyboard_Woody2_M3,
        Keyboard_Woody2_M4,
        Keyboard_Woody2_M5,
        Mouse_Daisy_M1,
        Mouse_Daisy_M2,
        Mouse_Daisy_M3,
        Mouse_Daisy_M4,
        Mouse_McCree_M1,
        Mouse_McCree_M2,
        Mouse_McCree_M3,
        Mouse_McCree_M4,
        Mouse_McCree_M5,
        Mouse_McCree_M6,
        Mouse_McCree_M7,
        Mouse_McCree_M8,
        Mouse_McCree_M9,
        Mouse_McCree_M10,
        Mouse_McCree_M11,
        Mouse_Daffy2_M1,
        Mouse_Daffy2_M2,
        Mouse_Daffy2_M3,
        Mouse_Daffy2_M4,
        Mouse_Daffy2_M5,
        Mouse_Daffy2_M6,
        Mouse_Drake2_M1,
        Mouse_Drake2_M2,
        Mouse_Drake2_M3,
        Mouse_Drake2_M4,
        Mouse_Drake2_M5,
        Mouse_Drake2_M6,
        Keyboard_Winston_P1,
        Keyboard_Winston_P2,
        Keyboard_Winston_P3,
        Keyboard_Winston_P4,
        Keyboard_Winston_P5,
        Mouse_Jolteon_M1,
        Mouse_Jolteon_M2,
        Mouse_Jolteon_M3,
        Mouse_Jolteon_M4,
        Mouse_Jolteon_M5,
        Mouse_Jolteon_M6,
        /// <summary>
        /// None takes the next implicit number. The 16 generic buttons (P1 to P5, M1 to M11) plus
        /// 48 device-specific ones fill 0 to 63, so None is 64.
        /// </summary>
        None,
        /// <summary>
        /// P6 to P8 are fixed at 65 to 67, just after None. Adding a member above None would move
        /// None to 65, and the compiler would accept the resulting duplicate of P6's value.
        /// </summary>
        P6 = 65,
        P7 = 66,
        P8 = 67,
    }
}
