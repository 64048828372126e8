/*
 * Declares the shared vocabulary of the macros module. It holds a constants class with resource
 * image paths, registry paths, device command numbers and canvas offsets, and enums for macro keys
 * in the two layouts named Dragons and Marlins. It also declares enums for delay options, record
 * status and analytics actions, the interfaces a macro model and its items expose to views, and
 * two plain data structs. No method bodies appear here: other code reads these values, and the
 * interfaces fix the members a model must supply.
 */
using IXVEVO.Omen.Core.Model.Device.Models;
using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using IXVEVO.Omen.Core.UI.Common.Models;
using Newtonsoft.Json;
using Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace IXVEVO.Omen.MacrosModule.Models
{
    /// <summary>
    /// Every literal here is a public const, and C# copies const values into each calling assembly
    /// at compile time, so changing one takes effect elsewhere only after those assemblies are
    /// rebuilt.
    /// </summary>
    public class MacroModelConsts
    {
        #region Constants
        public const string DefaultEmptyString = "";
        /// <summary>
        /// Pack-style component paths that resolve to image resources compiled into the named
        /// assembly; a renamed asset or assembly is not caught at compile time and shows up only
        /// when the image is loaded.
        /// </summary>
        public const string ImgWelcome1 = @"/IXVEVO.Omen.MacrosModule;component/Assets/welcom1.png";
        public const string ImgWelcome2 = @"/IXVEVO.Omen.MacrosModule;component/Assets/welcom2.png";
        public const string ImgUpArrow = @"/IXVEVO.Omen.MacrosModule;component/Assets/up-arrow.png";
        public const string ImgUpArrowHover = @"/IXVEVO.Omen.MacrosModule;component/Assets/up-arrow-hover.png";
        public const string ImgKBOutline = @"/IXVEVO.Omen.MacrosModule;component/Assets/keyboard-outline.png";
        public const string ImgKBInactive = @"/IXVEVO.Omen.MacrosModule;component/Assets/keyboard-inactive.png";
        public const string ImgKBBlank = @"/IXVEVO.Omen.MacrosModule;component/Assets/keyboard-blank.png";
        public const string ImgEdit = @"/IXVEVO.Omen.MacrosModule;component/Assets/edit3x.png";
        public const string ImgDownArrow = @"/IXVEVO.Omen.MacrosModule;component/Assets/down-arrow.png";
        public const string ImgDownArrowHover = @"/IXVEVO.Omen.MacrosModule;component/Assets/down-arrow-hover.png";
        public const string ImgDelete = @"/IXVEVO.Omen.MacrosModule;component/Assets/delete3x.png";
        public const string ImgDeleteIcon = @"/IXVEVO.Omen.MacrosModule;component/Assets/delete-icon.png";
        public const string TooltipClose = @"/IXVEVO.Omen.MacrosModule;component/Assets/group-3.png";
        /// <summary>
        /// Composite format string with two placeholders, so string.Format needs at least two
        /// arguments or it throws FormatException.
        /// </summary>
        public const string MacroLogString = @"Macro Module {0} {1}";
        /// <summary>
        /// Registry paths come in pairs, one profile path and one macros path per layout; some
        /// start with Software and some with SOFTWARE, which makes no difference because registry
        /// key names are case-insensitive.
        /// </summary>
        public const string RegMarlinMacroProfile = @"Software\IXVEVO\OMEN Ally\KeyboardMacro\Profiles\Current Profile\Key Assignments";
        public const string RegMarlinMacros = @"SOFTWARE\IXVEVO\OMEN Ally\KeyboardMacro\Macros";
        public const string RegDragonMacroProfile = @"Software\IXVEVO\OMEN Ally\DragonMacro\Profiles\Current Profile\Key Assignments";
        public const string RegDragonMacros = @"SOFTWARE\IXVEVO\OMEN Ally\DragonMacro\Macros";
        public const string RegKeyWelCome = @"WelCome";
        public const string EditorPageString = @"MacroKeyEditor";
        public const double MacroKeyFontSize = 24;
        public const double MacroMainFontSize = 18;
        public const double ImgMacroKeyCanvasLeft = 14;
        public const double ImgMacroKeyCanvasLeftV2 = 15;
        public const string MacroModeKey = @"P1-P6";
        public const string MacroFNModeKey = @"FN+P1-P6";
        /// <summary>
        /// On the OpenType weight scale used by WPF's FontWeight.FromOpenTypeWeight, 300 is Light
        /// and 500 is Medium.
        /// </summary>
        public const int FontWeightLight = 300;
        public const int FontWeightHeavy = 500;
        public const string DelayOptionUnit = @"ms";
        public const int RegPathCheckCount = 2;
        public const int MacroKeyBufferSizeMarlins = 4096;
        public const int MacrokeyCmdMarlins = 0x00020008;
        public const int MacroProfileCmdTypeSetMarlins = 0x0000000f;
        public const int MacroKeyModeCmdTypeSetMarlins = 0x00000017;
        public const string HPWMIreturnCodeName = @"returnCode";
        public const string HPWMIreturnDataName = @"returnData";
        public const Byte MarlinsEmptyByte = 0x01;
        /// <summary>
        /// These match the Win32 MapVirtualKey map types: 0 turns a virtual-key code into a scan
        /// code, and 3 turns a scan code into a virtual-key code that tells left and right keys
        /// apart.
        /// </summary>
        public const UInt32 MAPVK_VK_TO_VSC = 0x00000000;
        public const UInt32 MAPVK_VSC_TO_VK_EX = 3;
        public const int MacroKeyBufferSizeDragons = 0x40;
        /// <summary>
        /// The two HID device entries share vendor ID 0x461 and the same interface string and
        /// differ only by product ID, 0x4E8A against 0x4E9A.
        /// </summary>
        public const int MacrokeyCmdDragonsHidMelrodexPid = 0x00004E8A;
        public const int MacroKeyCmdDragonsHidMelrodexVid = 0x0000461;
        /// <summary>
        /// Windows device paths of composite USB devices carry an mi_NN segment naming the
        /// interface number; this value is lower case, so matching it against a path in another
        /// case needs a case-insensitive comparison.
        /// </summary>
        public const string MacroKeyCmdDragonsHidMelrodexCompare = @"mi_02";
        public const int MacrokeyCmdCybugHidMelrodexPid = 0x00004E9A;
        public const int MacroKeyCmdCybugHidMelrodexVid = 0x0000461;
        public const string MacroKeyCmdCybugHidMelrodexCompare = @"mi_02";
        public const Byte ExtensionKeyFirstByte = 0xE0;
        public const Byte RawDataHeaderOffset = 0x80;
        public const Byte RawDataTailerOffset = 0xFF;
        public const int FixedDelayTimeDefault = 200;
        public const int MarlinsMaxInputBytes = 155;
        public const string InfoButtonText = @"i";
        public const string FnString = "Fn";
        public const string DragonKeyMapJSONFile = @"IXVEVO.Omen.MacrosModule.JSON.DragonKeyMapping.json";
        public const string MCUHIDOpenError = @"HID Open Error";
        public const string MCUHIDCloseError = @"HID Close Error";
        public const string MCUHIDWriteError = @"HID Write Error";
        public const string MCUHIDReadError = @"HID Read Error";
        public const string MCUHIDPauseError = @"HID Pause Error";
        public const string MCUHIDStartAudioError = @"HID Start Audio Error";
        public const int HIDSetCmdInterval = 100;
        /// <summary>
        /// HIDSecByte 0x3c is the same number, 60, and HIDKeyGapNum equals
        /// MacroKeyBufferSizeDragons, 64 or 0x40; changing one member of either pair breaks that
        /// equality.
        /// </summary>
        public const int HIDDataDividNum = 60;
        public const int HIDDefaultNum = 0;
        public const int HIDSetMacroKeyNum = 2;
        public const int HIDGetMacroKeyNum = 130;
        public const int HIDKeyGapNum = 64;
        public const int HIDActionLengthNum = 112;
        /// <summary>
        /// The two values select the low and high byte of a 16-bit number: for 300, 300 &amp; 0xff
        /// is 44 and 300 &amp; 0xff00 is 256, which shifted right by 8 gives 1, and 1 * 256 + 44
        /// gives 300 back.
        /// </summary>
        public const int HIDDelayLowByteNum = 0xff;
        public const int HIDDelayHightByteNum = 0xff00;
        public const int HIDCheckNum = 15;
        /// <summary>
        /// 127 is 0x7F, so ANDing a byte with it clears the top bit: 0xC1 &amp; 127 gives 0x41.
        /// </summary>
        public const int HIDAndNum = 127;
        public const byte HIDSecByte = 0x3c;
        public const string RegKeyData = @"Data";
        public const string RegKeyCustomData = @"CustomData";
        public const string RegKeyOrder = @"order";
        public const string RegKeyUserInputData = @"UserInputData";
        public const string RegKeyCustomInputData = @"CustomInputData";
        public const string RegKeyDelayOption = @"DelayOption";
        public const string RegKeyFixedDelay = @"FixedDelay";
        public const string RegKeyMCUData = @"Data_MCU";
        /// <summary>
        /// In the first layout P1 sits at 20, P2 40 lower, and P3 to P6 follow 31.5 apart; P6
        /// shares its top, 187, with the Fn key.
        /// </summary>
        public const double FnKeyCanvasTop = 187;
        public const double FnKeyCanvasLeft = 94;
        public const double P1KeyCanvasTop = 20;
        public const double P2KeyCanvasTop = 60;
        public const double P3KeyCanvasTop = 91.5;
        public const double P4KeyCanvasTop = 123;
        public const double P5KeyCanvasTop = 154.5;
        public const double P6KeyCanvasTop = 187;

        /// <summary>
        /// The V2 set has its own spacing, 33 from P1 to P2, then 27.5, 27.5, 27.5 and 28.5, and
        /// puts Fn at 163, four below P6 at 159, so no single scale factor turns one set into the
        /// other.
        /// </summary>
        public const double FnKeyCanvasTopV2 = 163;
        public const double FnKeyCanvasLeftV2 = 85;
        public const double P1KeyCanvasTopV2 = 15;
        public const double P2KeyCanvasTopV2 = 48;
        public const double P3KeyCanvasTopV2 = 75.5;
        public const double P4KeyCanvasTopV2 = 103;
        public const double P5KeyCanvasTopV2 = 130.5;
        public const double P6KeyCanvasTopV2 = 159;

        public const int DivideNumberTwo = 2;
        public const int DivideNumberThree = 3;
        public const int DivideNumberFour = 4;
        public const int DivideNumberFive = 5;
        /// <summary>
        /// Like the canvas offsets, the minimum gap has a V2 counterpart, 32 against 80.
        /// </summary>
        public const int GapNumberMin = 80;
        public const int GapNumberMinV2 = 32;
        public const int GapNumberLarger = 100;
        public const int GapNumberLargest = 240;
        public const string MacrosWelcomeScreenName = @"/macros_welcome";
        public const string MacrosScreenName = @"/macros";
        public const string MacrosCreateScreenName = @"/create_macro";
        public const string MacrosModuleNName = @"Macros";
        public const string MacrosNAString = @"NA";
        public const string MacroErrString1 = @"Macro name cannot be blank";
        public const string MacroErrString2 = @"There is already a macro name";
        public const int HPACustomDimension19 = 19;
        public const int HPACustomDimension29 = 29;
        public const int HPACustomDimension30 = 30;
        public const int HPACustomDimension67 = 67;
        public const int HPACustomMetric1 = 1;
        public const int HPACustomMetric2 = 2;
        public const int HPACustomMetric3 = 3;
        #endregion
    }
    /// <summary>
    /// Pairs one welcome image with its description items; the class has no change notification, so
    /// a view bound to it sees items added to WelcomeDescs but not a whole new collection assigned
    /// to the property.
    /// </summary>
    public class WelcomeContentMenuItem
    {
        /// <summary>
        /// images
        /// </summary>
        public IMenuItem WelcomeImage { get; set; }
        public ObservableCollection<IMenuItem> WelcomeDescs { get; set; }
    }

    /// <summary>
    /// Explicit numbers keep each value fixed if members are reordered; casting any int outside 0
    /// to 3 still yields a DelayOptions value without error, so code converting outside numbers
    /// must check the range itself.
    /// </summary>
    public enum DelayOptions { RecordedDelay = 0, FixedDelay = 1, NoDelay = 2, CustomDelay = 3 };

    /// <summary>
    /// Backed by byte, so every value fits in one byte; the twelve values run without gaps from 65,
    /// and each FN_Pn is Pn plus 6, so FN_P3 is 67 + 6 = 73.
    /// </summary>
    public enum EnumMacroKeyDragons : byte
    {
        P1 = 65,
        P2 = 66,
        P3 = 67,
        P4 = 68,
        P5 = 69,
        P6 = 70,
        FN_P1 = 71,
        FN_P2 = 72,
        FN_P3 = 73,
        FN_P4 = 74,
        FN_P5 = 75,
        FN_P6 = 76

    };

    /// <summary>
    /// FN is 0 and P1 to P6 are 1 to 6; CTRL, ALT, SHIFT and FN then each take a block of six as
    /// groups 1 to 4, so a value is 6 times the group plus n: ALT_P3 is 6 * 2 + 3 = 15 and FN_P6 is
    /// 6 * 4 + 6 = 30.
    /// </summary>
    public enum EnumMacroKeyMarlins
    {
        FN = 0,
        P1 = 1,
        P2 = 2,
        P3 = 3,
        P4 = 4,
        P5 = 5,
        P6 = 6,
        CTRL_P1 = 7,
        CTRL_P2 = 8,
        CTRL_P3 = 9,
        CTRL_P4 = 10,
        CTRL_P5 = 11,
        CTRL_P6 = 12,
        ALT_P1 = 13,
        ALT_P2 = 14,
        ALT_P3 = 15,
        ALT_P4 = 16,
        ALT_P5 = 17,
        ALT_P6 = 18,
        SHIFT_P1 = 19,
        SHIFT_P2 = 20,
        SHIFT_P3 = 21,
        SHIFT_P4 = 22,
        SHIFT_P5 = 23,
        SHIFT_P6 = 24,
        FN_P1 = 25,
        FN_P2 = 26,
        FN_P3 = 27,
        FN_P4 = 28,
        FN_P5 = 29,
        FN_P6 = 30
    };

    /// <summary>
    /// Each Key brush has a KeyDef twin, so an implementer keeps two brush sets side by side, the
    /// current one and one marked as default.
    /// </summary>
    public interface IMacroKeyDataContent
    {
        #region properties
        string KeyName { get; set; }
        Style KeyStyle { get; set; }
        Brush KeyBackground { get; set; }
        Brush KeyForeground { get; set; }
        Brush KeyBorderBrush { get; set; }
        Brush KeyDefForeground { get; set; }
        Brush KeyDefBackground { get; set; }
        Brush KeyDefBorderBrush { get; set; }
        bool IsVisible { get; set; }
        #endregion
    }

    /// <summary>
    /// Items are disposable, so whoever creates one must call Dispose; InputKeys is an
    /// ObservableCollection, so views see entries added to or removed from it.
    /// </summary>
    public interface IMacroKeyItem : IDisposable
    {
        IMenuItem MacroName { get; set; }
        DelayOptions KeyDelayOption { get; set; }
        int KeyFixedDelayTime { get; set; }
        ItemStatus KeyItemStatus { get; set; }
        ObservableCollection<InputKeyInfo> InputKeys { get; set; }
    }

    /// <summary>
    /// Nearly all members are get-only, so views read the items and collections the model hands out
    /// and change state through those objects' setters and the two command properties.
    /// </summary>
    public interface IMacroModel
    {
        #region properties
        void Initialize();
        string BackgroundImage { get; }
        #endregion implementation of Properties
        /// <summary>
        /// Every parameter is optional, so a bare call asks for an unbindable, enabled, visible,
        /// checked item with empty name, data and image strings and no style.
        /// </summary>
        IMenuItem GetIMenuItem(
              bool isBindable = false,
              string menuName = "",
              Style menuStyle = null,
              bool menuEnable = true,
              bool menuVisibility = true,
              bool menuChecked = true,
              string menuData = "",
              string menuImage = "",
              string menuImagePressed = ""
              );
        /// <summary>
        /// txtWidth defaults to Double.NaN, which WPF treats as automatic width, and fontSize
        /// defaults to 18, the same value as MacroMainFontSize.
        /// </summary>
        Style GetBaseDescStyle(Thickness marginThick, SolidColorBrush foregroundColor,
            double fontSize = 18, TextAlignment txtAlign = TextAlignment.Center, VerticalAlignment valign = VerticalAlignment.Center,
            HorizontalAlignment halign = HorizontalAlignment.Stretch, double txtWidth = Double.NaN);

        ObservableCollection<MacroKeyAssignment> GetMacroKeyAssignments();
        ObservableCollection<MacroKeyItem> GetMacroItems { get; }
        ObservableCollection<IMenuItem> GetMacroKeyModes();
        ObservableCollection<IMacroKeyDataContent> GetImageMacroKeys();
        IMenuItem GetEditorPageVisible { get; }
        IMenuItem GetEditorMessages { get; }
        ObservableCollection<IMenuItem> GetEditorButtons { get; }
        IMacroKeyItem GetEditingItem { get; }
        IMenuItem GetEditorDelayOptionTitle { get; }
        IMenuItem GetDelayOptionInfoBtn { get; }
        IMenuItem GetDelayOptionInfoTip { get; }
        IMenuItem GetDelayRecord { get; }
        IMenuItem GetDelayFixed { get; }
        IMenuItem GetDelayNo { get; }
        IMenuItem GetInputKeyInfoBtn { get; }
        IMenuItem GetInputKeyInfoTip { get; }
        IMenuItem GetInputKeyClearBtn { get; }
        IMenuItem GetInputKeyPanelFocus { get; }
        IMacroKeyDataContent GetInputKeyMessage { get; }
        IMenuItem GetDataGridMask { get; }
        IMenuItem GetDelMask { get; }
        ObservableCollection<IMenuItem> GetDelMaskMessages { get; }
        ObservableCollection<IMenuItem> GetDelMaskButtons { get; }
        IMenuItem GetInputKeyUndoBtn { get; }
        IMenuItem GetDelayCustom { get; }
        /// <summary>
        /// Prism's DelegateCommand&lt;T&gt; casts its parameter to T, so a binding must supply the
        /// event's RoutedEventArgs, or null, as the command parameter.
        /// </summary>
        DelegateCommand<RoutedEventArgs> GetCmdOnDelayOptionsChecked { get; }
        DelegateCommand<RoutedEventArgs> GetCmdMacroMainLoad { get; }
        IMenuItem GetWelComePage { get; }

        IMenuItem GetWelComeButton { get; }
        ObservableCollection<WelcomeContentMenuItem> GetWelcomeContent { get; }
        IMenuItem GetInputPanelMask { get; }
        IMenuItem GetRecordDotItem { get; }
    }

    public enum InfomationMode { InfoButton = 0, InfoTip = 1 };
    public enum ItemStatus { Create = 0, Edit = 1 };
    /// <summary>
    /// Names the three kinds of recorded entry, a delay, a key going down and a key going up, with
    /// fixed values 0 to 2.
    /// </summary>
    public enum KeyInfoType { DelayTime = 0, KeyDown = 1, KeyUp = 2 };
    /// <summary>
    /// Assign, CreateNew and UnAssign each take a block of twelve, P1 to P6 then FNP1 to FNP6, so
    /// the same key in another block is 12 or 24 further on: Assign_P4 is 32, CreateNew_P4 44 and
    /// UnAssign_P4 56.
    /// </summary>
    public enum HPAMacroAction
    {
        GetStartedClicked = 0,
        EditMacro = 1,
        DeleteMacro = 2,
        Displayed = 3,
        Cancel = 4,
        Yes = 5,
        Toggle = 6,
        Record_Clicked = 7,
        Record_Save = 8,
        Record_Stop = 9,
        Record_Cancel = 10,
        Record_Clear = 11,
        Record_Undo = 12,
        Record_ChooseDelayOptions = 13,
        Pause_Clicked = 14,
        Pause_Cancel = 15,
        Pause_Resume = 16,
        Pause_Save = 17,
        Pause_Clear = 18,
        Pause_Undo = 19,
        Pause_ChooseDelayOptions = 20,
        Configure_Clicked = 21,
        Configure_Cancel = 22,
        Configure_Record = 23,
        Configure_Save = 24,
        Configure_Clear = 25,
        Configure_Undo = 26,
        Configure_ChooseDelayOptions = 27,
        DeleteMacroConfirmation = 28,
        Assign_P1 = 29,
        Assign_P2 = 30,
        Assign_P3 = 31,
        Assign_P4 = 32,
        Assign_P5 = 33,
        Assign_P6 = 34,
        Assign_FNP1 = 35,
        Assign_FNP2 = 36,
        Assign_FNP3 = 37,
        Assign_FNP4 = 38,
        Assign_FNP5 = 39,
        Assign_FNP6 = 40,
        CreateNew_P1 = 41,
        CreateNew_P2 = 42,
        CreateNew_P3 = 43,
        CreateNew_P4 = 44,
        CreateNew_P5 = 45,
        CreateNew_P6 = 46,
        CreateNew_FNP1 = 47,
        CreateNew_FNP2 = 48,
        CreateNew_FNP3 = 49,
        CreateNew_FNP4 = 50,
        CreateNew_FNP5 = 51,
        CreateNew_FNP6 = 52,
        UnAssign_P1 = 53,
        UnAssign_P2 = 54,
        UnAssign_P3 = 55,
        UnAssign_P4 = 56,
        UnAssign_P5 = 57,
        UnAssign_P6 = 58,
        UnAssign_FNP1 = 59,
        UnAssign_FNP2 = 60,
        UnAssign_FNP3 = 61,
        UnAssign_FNP4 = 62,
        UnAssign_FNP5 = 63,
        UnAssign_FNP6 = 64,
        OnMacroMainUILoaded = 65
    }
    public enum HPAMacroCategory
    {
        MacroKeys = 0,
        CustomError = 1,
        Popup = 2,
        WindowsButton = 3,
        Tooltips = 4,
    }
    /// <summary>
    /// Copying this struct copies the array reference, so two copies share one bMacroKeyRawArray
    /// and a write through either is seen by both; a default instance has null strings, a null
    /// array and zero in every number.
    /// </summary>
    public struct MacroPlatformInfo
    {
        public DeviceEnums.DeviceType Platform;
        public string RegProfilePath;
        public string RegMacrosPath;
        public Byte[] bMacroKeyRawArray;
        public int MacroKeyBufferSize;
        public int HPWMICommand;
        public int HPWMICMDTypeSet;
        public int HPWMICMDTypeGet;
    }

    /// <summary>
    /// A default instance has procResult false and procRegData null; procRegData is typed object,
    /// so a value type stored in it is boxed and must be cast back to its exact type when read.
    /// </summary>
    public struct ProcRegResult
    {
        public bool procResult;
        public object procRegData;
    }

    /// <summary>
    /// Three record states with fixed values 0 to 2.
    /// </summary>
    public enum RecordStatus { Record = 0, Stop = 1, Resume = 2 };
}
