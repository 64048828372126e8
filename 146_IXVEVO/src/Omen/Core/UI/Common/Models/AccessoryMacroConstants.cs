/*
 * String constants for the accessory macro feature. They hold a root key path and the key and
 * value names used for macros, the migration flag, applied buttons, tutorial completion, and mouse
 * layout and enable state. They also hold WPF pack URIs for the arrow, keycap, mouse and profile
 * images in the shared UI assembly.
 */
namespace IXVEVO.Omen.Core.UI.Common.Models
{
    class AccessoryMacroConstants
    {
        public const string KeyOmenRootPath = @"SOFTWARE\IXVEVO\OMEN Ally";

        public const string MacrosName = "Macros";
        public const string NameKeyword = "Name";
        public const string TypeKeyword = "Type";
        public const string GuidKeyword = "Guid";
        public const string MacroKeyDataKeyword = "MacroKeyData";
        /// <summary>
        /// Differs from MacroKeyDataKeyword only by a leading space, so the two strings never
        /// compare equal.
        /// </summary>
        public const string MacroKeyDataKeyword2 = " MacroKeyData";
        public const string IsMigratedFlag = "IsMigrated";
        public const string AppliedButtons = "AppliedButtons";

        public const string KeyFinishKbTutorial = "FinishTutorialKb";
        public const string KeyFinishMouseTutorial = "FinishTutorialMouse";

        public const string KeyMouseMacroLayout = "MouseMacroLayout";
        public const string KeyMouseEnableStatus = "MouseEnableStatus";


        /// <summary>
        /// Pack URIs in the /Assembly;component/path form, resolved against the resources of the
        /// IXVEVO.Omen.Core.UI.Common assembly; each hover image sits beside its normal image.
        /// </summary>
        public const string ImageUpArrow = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/up-arrow.png";
        public const string ImageUpArrowHover = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/up-arrow-hover.png";
        public const string ImageDownArrow = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/down-arrow.png";
        public const string ImageDownArrowHover = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/down-arrow-hover.png";

        public const string IconKeyCap = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_keycaps.png";
        public const string IconKeyCapHover = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_keycaps_hover.png";

        public const string IconMouse = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_mouse.png";
        public const string IconMouseHover = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_mouse_hover.png";

        public const string ProfileIconMouse = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/profile_icon_mouse.png";
        public const string ProfileIconKeyboard = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/profile_icon_keyboard.png";
    }
}
