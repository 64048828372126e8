/*
 * Gathers the fixed values that the accessory macro screens share: string keys, storage root
 * names, limits for names, assignments and DPI, image URIs, brushes and a text style, embedded
 * preset resource names, per-device button lists and a placeholder macro item. The `const` members
 * are copied into each calling assembly when it compiles, so changing one needs those assemblies
 * rebuilt. The `static` fields are built together the first time any of them is touched. Some of
 * them read the running WPF application's resources at that moment, so the first access must
 * happen after `Application.Current` exists and its resources are loaded.
 */
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using Key = System.Windows.Input.Key;
using Application = System.Windows.Application;
namespace IXVEVO.Omen.Core.UI.Common.Consts
{
    /// <summary>
    /// All members are static, so the class is used without an instance. Its static field
    /// initializers run once, in the order they appear, when the type is first used through a
    /// non-const member.
    /// </summary>
    public class AccessoryMacroConsts
    {
        /// <summary>
        /// String keys used to look values up by name. Lookups match exactly, so callers should use
        /// these constants rather than retype the text.
        /// </summary>
        public const string KeyLaunchFrom = @"LaunchFrom";
        public const string KeyMacroItem = @"MacroItem";
        public const string KeyMacroItemDeviceType = @"DeviceType";
        public const string KeyMacroItemEditType = @"EditType";
        public const string KeySupportMacroModes = @"SupportMacroModes";
        public const string KeySupportMouseEventRecord = @"SupportMouseEventRecord";
        /// <summary>
        /// The value spells the word with a lower-case "k", unlike the member name, so a hand-typed
        /// "MacroKey" would not match it.
        /// </summary>
        public const string KeyMacroKey = @"Macrokey";
        /// <summary>
        /// Unlike its neighbours, this value keeps the "Key" prefix of the member name.
        /// </summary>
        public const string KeyMacroStorageModel = @"KeyMacroStorageModel";
        public const string KeyMacroList = @"MacroList";
        public const string KeyTutorial = @"Tutorial";

        /// <summary>
        /// Two distinct root names, so data saved under the first and under the V2 name can sit
        /// side by side without one overwriting the other.
        /// </summary>
        public const string AccMacroRootName = @"AccMacros";
        public const string AccMacroRootNameV2 = @"AccMacrosV2";
        /// <summary>
        /// Single-letter prefixes that match the start of the "P1"–"P5" and "M1"–"M3" labels in the
        /// physical button name table below.
        /// </summary>
        public const string PkeyPrefix = @"P";
        public const string MkeyPrefix = @"M";
        /// <summary>
        /// Plain string value with no path separators; callers combine it with whatever location
        /// they read from.
        /// </summary>
        public const string RegOmenKeyOptions = @"OmenKeyOptions";

        /// <summary>
        /// Maps each macro type to the name of the creator control for that type, seven entries in
        /// all. The field is not `readonly`, so it can be replaced or edited at run time, and any
        /// change is seen by every caller. Reading it with the indexer for a type that has no entry
        /// throws `KeyNotFoundException`; `TryGetValue` avoids that.
        /// </summary>
        public static Dictionary<AccessoryMacroType, string> AccessoryMacroTypes = new Dictionary<AccessoryMacroType, string>
        {
            {AccessoryMacroType.Shortcut, "MacroCreatorShortCutControl"},
            {AccessoryMacroType.Multikey, "MacroCreatorMultiKeyControl"},
            {AccessoryMacroType.Launcher, "MacroCreatorLauncherControl"},
            {AccessoryMacroType.Text, "MacroCreatorTextControl"},
            {AccessoryMacroType.Mouse, "MacroCreatorMouseControl"},
            {AccessoryMacroType.MediaKey, "MacroCreatorMediaKeyControl"},
            {AccessoryMacroType.DPI, "MacroCreatorDPIControl"}
        };

        /// <summary>
        /// Private table of the display labels for the eight generic P and M buttons. Each label is
        /// the enum member's name written as text, for example `P3` maps to "P3".
        /// </summary>
        private static Dictionary<AccessoryMacroPhysicalButton, string> AccessoryMacroPhysicalButtonNames = new Dictionary<AccessoryMacroPhysicalButton, string>
        {
            {AccessoryMacroPhysicalButton.P1, "P1"},
            {AccessoryMacroPhysicalButton.P2, "P2"},
            {AccessoryMacroPhysicalButton.P3, "P3"},
            {AccessoryMacroPhysicalButton.P4, "P4"},
            {AccessoryMacroPhysicalButton.P5, "P5"},
            {AccessoryMacroPhysicalButton.M1, "M1"},
            {AccessoryMacroPhysicalButton.M2, "M2"},
            {AccessoryMacroPhysicalButton.M3, "M3"},
        };

        /// <summary>
        /// WPF keys left out when recording a macro: the seven volume and media transport keys. A
        /// recorder can test each incoming key with `Contains`; for example `Key.VolumeUp` is
        /// skipped while `Key.A` is recorded.
        /// </summary>
        public static readonly List<Key> DoNotRecordTheKeyList = new List<Key>
        {
            Key.VolumeMute,
            Key.VolumeDown,
            Key.VolumeUp,
            Key.MediaNextTrack,
            Key.MediaPlayPause,
            Key.MediaPreviousTrack,
            Key.MediaStop
        };

        /// <summary>
        /// Mouse buttons left out when recording, given as WinForms `MouseButtons` values rather
        /// than WPF ones. Code that records WPF mouse events must convert them to these values
        /// before comparing.
        /// </summary>
        public static readonly List<MouseButtons> DoNotRecordTheMouseList = new List<MouseButtons>
        {
            MouseButtons.XButton1,
            MouseButtons.XButton2
        };

        /// <summary>
        /// Unit suffix shown after a delay value, for example 50 is shown as "50ms".
        /// </summary>
        public const string DelayOptionUnit = @"ms";
        /// <summary>
        /// Integer upper bounds for the editor, compared by callers. 3 is the most assignments
        /// allowed and 18 is the longest allowed name length.
        /// </summary>
        public const int MaxAssignment = 3;
        public const int MaxNameLength = 18;

        /// <summary>
        /// DPI bounds, inclusive as given: 100 to 16000, with the default of 1200 inside that
        /// range. A caller clamping 20000 against these gets 16000, and clamping 50 gets 100.
        /// </summary>
        public const int DefaultDpiValue = 1200;
        public const int MinDpiValue = 100;
        public const int MaxDpiValue = 16000;

        /// <summary>
        /// Absolute pack URIs into this UI assembly's resources, one normal and one "selected"
        /// image for each media action. The two images of a pair differ only by the `_selected`
        /// suffix before ".png".
        /// </summary>
        public const string MediaImgPath_Previous = @"pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_headphone_previous.png";
        public const string MediaImgPath_PreviousSelect = @"pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_headphone_previous_selected.png";
        public const string MediaImgPath_Play = @"pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_headphone_play.png";
        public const string MediaImgPath_PlaySelect = @"pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_headphone_play_selected.png";
        public const string MediaImgPath_Pause = @"pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_headphone_pause.png";
        public const string MediaImgPath_PauseSelect = @"pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_headphone_pause_selected.png";
        public const string MediaImgPath_Next = @"pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_headphone_next.png";
        public const string MediaImgPath_NextSelect = @"pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_headphone_next_selected.png";
        public const string MediaImgPath_Mute = @"pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_headphone_mute.png";
        public const string MediaImgPath_MuteSelect = @"pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_headphone_mute_selected.png";
        public const string MediaImgPath_Increase = @"pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_headphone_increase.png";
        public const string MediaImgPath_IncreaseSelect = @"pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_headphone_increase_selected.png";
        public const string MediaImgPath_Decrease = @"pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_headphone_decrease.png";
        public const string MediaImgPath_DecreaseSelect = @"pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/icon_headphone_decrease_selected.png";
        /// <summary>
        /// These two use the short form that starts with "/AssemblyName;component/". WPF resolves
        /// that form against the application, so it only works where a relative URI is accepted,
        /// such as a XAML image source.
        /// </summary>
        public const string MouseIndicatorIcon = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/profile_icon_mouse.png";
        public const string KeyboardIndicatorIcon = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/profile_icon_keyboard.png";

        /// <summary>
        /// Looked up in `Application.Current.Resources` while the class initializes. If there is no
        /// current application, that throws and the class fails to initialize. If the key is
        /// missing, or its value is not a `Style`, the `as` cast leaves this field null, so callers
        /// should check it before applying it.
        /// </summary>
        public static readonly Style PkeyUnassignTextStyle = (Application.Current.Resources["KeyboardMacrokeyNameStyleV2"] as Style);
        /// <summary>
        /// Background brushes for a key-setting item in its normal and hover states. Both are dark
        /// greys built from three equal channels: 0x14 is 20 of 255 here, and 0x28 (40) in the
        /// hover brush is slightly lighter.
        /// </summary>
        public static readonly SolidColorBrush KeySettingNormalBrush = new SolidColorBrush(
            Color.FromRgb(
                0x14,
                0x14,
                0x14));

        /// <summary>
        /// Hover counterpart of the normal brush above. These brushes are shared by every user and
        /// are not frozen here, so changing their `Color` changes every control that uses them.
        /// </summary>
        public static readonly SolidColorBrush KeySettingHoverBrush = new SolidColorBrush(
            Color.FromRgb(
                0x28,
                0x28,
                0x28));

        /// <summary>
        /// Manifest resource names of the preset macro JSON files, in the dotted form used to open
        /// embedded resources by name. The names point into the namespace of another assembly, so
        /// they resolve only through that assembly's manifest. The order of the list is the order a
        /// caller gets when it walks through it.
        /// </summary>
        public static readonly List<string> MacroPresetJsonList = new List<string>
        {
            // Mouse
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.MousePrimaryClick.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.MouseSecondaryClick.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.MouseMiddleClick.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.MouseBack.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.MouseForward.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.MouseDpiUp.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.MouseDpiDown.json",
            // Media
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.MediaPlayPause.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.MediaStop.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.MediaPrevTrack.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.MediaNextTrack.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.MediaVolumeUp.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.MediaVolumeDown.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.MediaMuteUnmute.json",
            // Keystroke
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeA.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeB.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeC.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeD.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeE.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeF.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeG.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeH.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeI.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeJ.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeK.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeL.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeM.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeN.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeO.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeP.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeQ.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeR.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeS.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeT.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeU.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeV.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeW.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeX.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeY.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeZ.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.Keystroke0.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.Keystroke1.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.Keystroke2.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.Keystroke3.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.Keystroke4.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.Keystroke5.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.Keystroke6.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.Keystroke7.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.Keystroke8.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.Keystroke9.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeF1.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeF2.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeF3.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeF4.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeF5.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeF6.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeF7.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeF8.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeF9.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeF10.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeF11.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeF12.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeWindowsLeft.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeMenu.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeEsc.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeTab.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeCapsLock.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeShiftLeft.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeCtrlLeft.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeAltLeft.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeSpacebar.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeArrowUp.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeArrowDown.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeArrowLeft.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeArrowRight.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeBackspace.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeDelete.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeEnter.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokePrintScreen.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeScrollLock.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokePause.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeInsert.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeHome.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokePageUp.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokePageDown.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeEnd.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeNumLock.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeMinus.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeEqual.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeComma.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokePeriod.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeTilde.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeAcute.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeExclamation.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeAt.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeNumber.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokePound.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeEuro.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeDollar.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeCent.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeYuan.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeMicro.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokePercent.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeDegree.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeCaret.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeAnd.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeStar.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeParenthesisLeft.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeParenthesisRight.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeUnderscore.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokePlus.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeBraceLeft.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeBraceRight.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeBracketLeft.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeBracketRight.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokePipe.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeBackslash.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeForwardSlash.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeQuestion.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeColon.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeSemicolon.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeQuote.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeSingleQuote.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeLessThan.json",
            @"IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryMacro.KeystrokeGreatThan.json"
        };

        /// <summary>
        /// Physical buttons of each supported device model, in M1-upward or P1-upward order. Code
        /// that lists or checks a device's buttons reads the matching list, so a newly supported
        /// button must be added both to the enum and here.
        /// </summary>
        public static readonly List<AccessoryMacroPhysicalButton> AllButtonCollection_McCree = new List<AccessoryMacroPhysicalButton>
        {
            AccessoryMacroPhysicalButton.Mouse_McCree_M1,
            AccessoryMacroPhysicalButton.Mouse_McCree_M2,
            AccessoryMacroPhysicalButton.Mouse_McCree_M3,
            AccessoryMacroPhysicalButton.Mouse_McCree_M4,
            AccessoryMacroPhysicalButton.Mouse_McCree_M5,
            AccessoryMacroPhysicalButton.Mouse_McCree_M6,
            AccessoryMacroPhysicalButton.Mouse_McCree_M7,
            AccessoryMacroPhysicalButton.Mouse_McCree_M8,
            AccessoryMacroPhysicalButton.Mouse_McCree_M9,
            AccessoryMacroPhysicalButton.Mouse_McCree_M10,
            AccessoryMacroPhysicalButton.Mouse_McCree_M11,
        };

        /// <summary>
        /// Same list for the Daffy2 mouse: six buttons, M1 to M6.
        /// </summary>
        public static readonly List<AccessoryMacroPhysicalButton> AllButtonCollection_Daffy2 = new List<AccessoryMacroPhysicalButton>
        {
            AccessoryMacroPhysicalButton.Mouse_Daffy2_M1,
            AccessoryMacroPhysicalButton.Mouse_Daffy2_M2,
            AccessoryMacroPhysicalButton.Mouse_Daffy2_M3,
            AccessoryMacroPhysicalButton.Mouse_Daffy2_M4,
            AccessoryMacroPhysicalButton.Mouse_Daffy2_M5,
            AccessoryMacroPhysicalButton.Mouse_Daffy2_M6,
        };

        /// <summary>
        /// Same list for the Drake2 mouse: six buttons, M1 to M6.
        /// </summary>
        public static readonly List<AccessoryMacroPhysicalButton> AllButtonCollection_Drake2 = new List<AccessoryMacroPhysicalButton>
        {
            AccessoryMacroPhysicalButton.Mouse_Drake2_M1,
            AccessoryMacroPhysicalButton.Mouse_Drake2_M2,
            AccessoryMacroPhysicalButton.Mouse_Drake2_M3,
            AccessoryMacroPhysicalButton.Mouse_Drake2_M4,
            AccessoryMacroPhysicalButton.Mouse_Drake2_M5,
            AccessoryMacroPhysicalButton.Mouse_Drake2_M6,
        };

        /// <summary>
        /// Keyboard device lists use `Keyboard_` members instead of `Mouse_` ones; Woody2 has five
        /// M buttons.
        /// </summary>
        public static readonly List<AccessoryMacroPhysicalButton> AllButtonCollection_Woody2 = new List<AccessoryMacroPhysicalButton>
        {
            AccessoryMacroPhysicalButton.Keyboard_Woody2_M1,
            AccessoryMacroPhysicalButton.Keyboard_Woody2_M2,
            AccessoryMacroPhysicalButton.Keyboard_Woody2_M3,
            AccessoryMacroPhysicalButton.Keyboard_Woody2_M4,
            AccessoryMacroPhysicalButton.Keyboard_Woody2_M5,
        };

        /// <summary>
        /// The Winston keyboard's five buttons use P labels, P1 to P5, rather than M labels.
        /// </summary>
        public static readonly List<AccessoryMacroPhysicalButton> AllButtonCollection_Winston = new List<AccessoryMacroPhysicalButton>
        {
            AccessoryMacroPhysicalButton.Keyboard_Winston_P1,
            AccessoryMacroPhysicalButton.Keyboard_Winston_P2,
            AccessoryMacroPhysicalButton.Keyboard_Winston_P3,
            AccessoryMacroPhysicalButton.Keyboard_Winston_P4,
            AccessoryMacroPhysicalButton.Keyboard_Winston_P5,
        };

        /// <summary>
        /// Same list for the Jolteon mouse: six buttons, M1 to M6.
        /// </summary>
        public static readonly List<AccessoryMacroPhysicalButton> AllButtonCollection_Jolteon = new List<AccessoryMacroPhysicalButton>
        {
            AccessoryMacroPhysicalButton.Mouse_Jolteon_M1,
            AccessoryMacroPhysicalButton.Mouse_Jolteon_M2,
            AccessoryMacroPhysicalButton.Mouse_Jolteon_M3,
            AccessoryMacroPhysicalButton.Mouse_Jolteon_M4,
            AccessoryMacroPhysicalButton.Mouse_Jolteon_M5,
            AccessoryMacroPhysicalButton.Mouse_Jolteon_M6
        };

        /// <summary>
        /// Shared placeholder item shown for a key with nothing assigned. Its name is read from the
        /// localized resources once, when the class initializes, so a later change of UI culture
        /// does not update it. Its `Guid` is the string form of `Guid.Empty`, so code can spot the
        /// placeholder by comparing against that same string. It is a single mutable instance, so
        /// adding to `AppliedButtons` or renaming it affects every place that uses it.
        /// </summary>
        public static readonly AccessoryMacroItem EmptyKeyData = new AccessoryMacroItem
        {
            Name = Resources.Accessory_MacroAssign_Text_Default,
            Guid = Guid.Empty.ToString(),
            AppliedButtons = new System.Collections.ObjectModel.ObservableCollection<string>()
        };
    }
}
