/*
 * Holds fixed values shared across the mouse macro module: limits, key and canvas sizes, shared
 * brushes, per-layout visibility lists, per-button warning offsets and resource URIs. Nothing here
 * runs logic; other code reads these values and looks up the dictionaries by layout or by physical
 * button.
 */
namespace IXVEVO.Omen.AccessoryMouseMacroModuleV2.Models
{
    using global::System.Windows.Media;

    public class Constants
    {
        /// <summary>
        /// This is a public const, so its value is copied into every assembly that reads it at
        /// compile time, and changing it requires rebuilding those callers.
        /// </summary>
        public const int MaxAppliedCount = 3;

        public const int ProfileNameMaxLength = 18;

        public const double MacroKeyWidth = 112;
        public const double MacroKeyHeight = 88;

        /// <summary>
        /// Unlike the constants above, these two are plain static fields, so code may reassign them
        /// at run time and every later reader sees the new value.
        /// </summary>
        public static double MainGridToMacroKeyCanvasLeftShift = 1128;
        public static double MainGridToMacroKeyCanvasTopShift = 104;

        /// <summary>
        /// One brush instance is shared by every reader, so any change made to it through this
        /// field shows wherever it is used; the hover shade is lighter, with 40 instead of 20 on
        /// each channel.
        /// </summary>
        public static readonly SolidColorBrush PkeySettingNormalBrush = new SolidColorBrush(Color.FromRgb(20, 20, 20));
        public static readonly SolidColorBrush PkeySettingHoverBrush = new SolidColorBrush(Color.FromRgb(40, 40, 40));

        /// <summary>
        /// Each layout maps to eleven flags, the same count as the buttons in the warning offset
        /// tables. For example, L shows the first nine and hides the last two, R hides the eighth
        /// and ninth but shows the last two, NONE shows only the first seven, and C shows all
        /// eleven. Looking up a layout that is not in the table through the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public static readonly global::System.Collections.Generic.Dictionary<IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro.MouseMacroLayout, global::System.Collections.Generic.List<bool>> LayoutVisibleTable = new global::System.Collections.Generic.Dictionary<IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro.MouseMacroLayout, global::System.Collections.Generic.List<bool>>
        {
            { IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro.MouseMacroLayout.L, new global::System.Collections.Generic.List<bool> { true, true, true, true, true, true, true, true, true, false, false} },
            { IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro.MouseMacroLayout.C, new global::System.Collections.Generic.List<bool> { true, true, true, true, true, true, true, true, true, true, true } },
            { IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro.MouseMacroLayout.R, new global::System.Collections.Generic.List<bool> { true, true, true, true, true, true, true, false, false, true, true} },
            { IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro.MouseMacroLayout.NONE, new global::System.Collections.Generic.List<bool> { true, true, true, true, true, true, true, false, false, false, false} },
        };

        /// <summary>
        /// Gives the vertical offset for each physical button, and buttons that pair up share a
        /// value, such as M4 and M5 at 140. Reading a button that is not in the table through the
        /// indexer throws KeyNotFoundException.
        /// </summary>
        public static readonly global::System.Collections.Generic.Dictionary<IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacroPhysicalButton, int> WarningOffset_Vertical = new global::System.Collections.Generic.Dictionary<IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacroPhysicalButton, int>
        {
            { IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacroPhysicalButton.Mouse_McCree_M1,   30 },
            { IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacroPhysicalButton.Mouse_McCree_M2,         30 },
            { IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacroPhysicalButton.Mouse_McCree_M3,         60 },
            { IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacroPhysicalButton.Mouse_McCree_M4,         140 },
            { IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacroPhysicalButton.Mouse_McCree_M5,          140 },
            { IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacroPhysicalButton.Mouse_McCree_M6,         240 },
            { IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacroPhysicalButton.Mouse_McCree_M7,       240 },
            { IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacroPhysicalButton.Mouse_McCree_M8,       345 },
            { IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacroPhysicalButton.Mouse_McCree_M9,       440 },
            { IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacroPhysicalButton.Mouse_McCree_M10,     345 },
            { IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacroPhysicalButton.Mouse_McCree_M11,     440 },
        };
        /// <summary>
        /// This horizontal counterpart covers the same eleven buttons, so a button's position takes
        /// a lookup in both tables. M9, for instance, gives 440 vertical and 500 horizontal, while
        /// M4 and M5 share 140 vertically but differ horizontally at 470 and 900.
        /// </summary>
        public static readonly global::System.Collections.Generic.Dictionary<IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacroPhysicalButton, int> WarningOffset_Horizontal = new global::System.Collections.Generic.Dictionary<IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacroPhysicalButton, int>
        {
            { IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacroPhysicalButton.Mouse_McCree_M1,   540 },
            { IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacroPhysicalButton.Mouse_McCree_M2,         830 },
            { IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacroPhysicalButton.Mouse_McCree_M3,         685 },
            { IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacroPhysicalButton.Mouse_McCree_M4,         470 },
            { IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacroPhysicalButton.Mouse_McCree_M5,         900 },
            { IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacroPhysicalButton.Mouse_McCree_M6,         470 },
            { IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacroPhysicalButton.Mouse_McCree_M7,       900 },
            { IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacroPhysicalButton.Mouse_McCree_M8,       500 },
            { IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacroPhysicalButton.Mouse_McCree_M9,       500 },
            { IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacroPhysicalButton.Mouse_McCree_M10,     870 },
            { IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacroPhysicalButton.Mouse_McCree_M11,     870 },
        };

        /// <summary>
        /// These paths are relative and point into the IXVEVO.Omen.Core.UI.Common assembly, which
        /// must be loaded for them to resolve.
        /// </summary>
        public const string ProfileIconMouse = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/profile_icon_mouse.png";
        public const string ProfileIconKeyboard = "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/profile_icon_keyboard.png";

        /// <summary>
        /// These are two distinct const tags naming where an action was started, and as consts
        /// their text is compiled into any code that uses them.
        /// </summary>
        public const string ActionFrom_MacroList = "MacroList";
        public const string ActionFrom_ContextMenu = "ContextMenu";


        /// <summary>
        /// Unlike the relative icon paths above, these are absolute pack URIs into this module's
        /// assembly, so they resolve without a base URI; each layout has a checked and an unchecked
        /// image.
        /// </summary>
        public const string LayoutImage_Left_Unchecked = "pack://application:,,,/IXVEVO.Omen.AccessoryMouseMacroModuleV2;component/Assets/icon_left_unchecked.png";
        public const string LayoutImage_Left_Checked = "pack://application:,,,/IXVEVO.Omen.AccessoryMouseMacroModuleV2;component/Assets/icon_left_checked.png";
        public const string LayoutImage_Right_Unchecked = "pack://application:,,,/IXVEVO.Omen.AccessoryMouseMacroModuleV2;component/Assets/icon_right_unchecked.png";
        public const string LayoutImage_Right_Checked = "pack://application:,,,/IXVEVO.Omen.AccessoryMouseMacroModuleV2;component/Assets/icon_right_checked.png";
        public const string LayoutImage_Center_Unchecked = "pack://application:,,,/IXVEVO.Omen.AccessoryMouseMacroModuleV2;component/Assets/icon_center_unchecked.png";
        public const string LayoutImage_Center_Checked = "pack://application:,,,/IXVEVO.Omen.AccessoryMouseMacroModuleV2;component/Assets/icon_center_checked.png";
    }
}
