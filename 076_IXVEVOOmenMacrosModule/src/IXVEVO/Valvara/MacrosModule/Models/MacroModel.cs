/*
 * Backs the macro page: it loads macros and key assignments from the current user's registry,
 * records keyboard input into rows of key-downs, delays and key-ups that the user can edit,
 * encodes those rows into byte sequences, and pushes assignments to the device, either as one BIOS
 * WMI buffer or, on the Dragons10 device type, as one pipe message per key. Initialize must run
 * first: it picks the platform, registry paths and transport, and builds _macrosItemSource with a
 * "Create new" holder first and an "Unassigned" holder last. The view then reads the Get* members.
 * Most of them build a fresh item on every read and keep it in a field that the handlers later
 * drive. On save, CloneMacrokeyItem copies the editor copy into the stored item and SetBytesToEC
 * encodes its keys for the registry, which GetBytesFromEC decodes on the next load.
 * isMacroKeyModeSwitching is flipped around programmatic combo-box changes, so
 * OnCbxSelectionChanged still updates memory but skips registry and device writes.
 */
using Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK;
using Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK.Enums;
using Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK.JsonObjects;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Model.Device.Models;
using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.DragonKeyboard.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.DragonKeyboard.Structs;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels.AccessoryMacro;
using IXVEVO.Omen.MacrosModule.Properties;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using IXVEVO.Omen.MacrosModule;
using IXVEVO.Omen.Core.Model.DataStructure.Modules;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace IXVEVO.Omen.MacrosModule.Models
{
    /// <summary>
    /// Represents Macro page model
    /// </summary>
    public class MacroModel : IMacroModel                
    {
        #region Privates     

        /// <summary>
        /// Bit values of the modifier byte in a USB HID keyboard report. SetBytesToEC_MCU_REG ORs a
        /// bit in on key-down and XORs it out on key-up, so holding LeftCtrl and LeftShift gives
        /// 0x03.
        /// </summary>
        private enum HIDModifyKeyNum
        {
            LeftCtrl = 0x01,
            LeftShift = 0x02,
            LeftAlt = 0x04,
            LWin = 0x08,
            RightCtrl = 0x10,
            RightShift = 0x20,
            RightAlt = 0x40,
            RWin = 0x80
        }
        /// <summary>
        /// Filled by Initialize with the platform type, registry paths, raw buffer and WMI
        /// parameters. Almost every handler reads it without a null check, so Initialize has to run
        /// before the view is wired up.
        /// </summary>
        private MacroPlatformInfo platformInfo;                       //平台信息
        /// <summary>
        /// Created by Initialize only for Dragons10. SendPipeCommand is its only user, and that
        /// method is reached only on the Dragons10 path of SetMacrosToSystemInfoService.
        /// </summary>
        PipeClientV2 pClient = null;
        /// <summary>
        /// Shared by the grid and every row's combo box. Initialize keeps the "Create new" holder
        /// at index 0 and the "Unassigned" holder last, and code depends on both positions: order
        /// loops start at 1, new macros are inserted at Count - 1, and Last() is used as the holder
        /// for an unassigned row.
        /// </summary>
        private ObservableCollection<MacroKeyItem> _macrosItemSource; // 宏项源
        /// <summary>
        /// One row per macro key, P1 to P6, rebuilt by GetMacroKeyAssignments. A key id taken from
        /// a control Tag maps to row index id - 1.
        /// </summary>
        private ObservableCollection<MacroKeyAssignment> _keyAssignments;   //M1~M6
        /// <summary>
        /// Keys drawn over the keyboard image. The code treats index 0 as the FN image and uses the
        /// key id as the index for P1 to P6, which matches the order GetImageMacroKeys builds.
        /// </summary>
        private ObservableCollection<IMacroKeyDataContent> _imgMacroKeys;         //图片宏键
        /// <summary>
        /// Two mode buttons. Throughout this class the first button's MenuChecked tells P1–P6 mode
        /// (true) apart from Fn+P1–P6 mode (false).
        /// </summary>
        private ObservableCollection<IMenuItem> _macroKeyModes;         //宏键模式
        private readonly IAnalyticsService _analyticsService;          //分析服务
        /// <summary>
        /// The stored macro the editor is tied to. OnEditMacroClick and every combo selection set
        /// it, and choosing "Create new" resets it to the previously selected macro. Cancel
        /// restores a row from it, and Save writes the registry values of whatever it points to.
        /// </summary>
        private MacroKeyItem _tmpSeletcItemSrc;
        /// <summary>
        /// True while one recorded key pair is selected for replacement. Keyboard events then go to
        /// SetInputKeyInfoSingle instead of being appended as new rows.
        /// </summary>
        private bool _isEditSingleKey;
        /// <summary>
        /// Flipped, not set, before and after each programmatic selection change. While it is true,
        /// OnCbxSelectionChanged moves assignments in memory but returns before writing the
        /// registry or the device. Flips must come in pairs so the flag ends up false.
        /// </summary>
        private bool isMacroKeyModeSwitching;
        private bool isKeyDownRepeat;
        /// <summary>
        /// The key the selected pair held before editing. It is written back if the edit is
        /// abandoned after a new key went down but before that key came up.
        /// </summary>
        private Key singleOriKey;
        /// <summary>
        /// The replacement key pressed during a single-key edit. It stays Key.None until the first
        /// key-down, and only the key-up of this same key completes the edit.
        /// </summary>
        private Key singleEditKey;
        /// <summary>
        /// Maps scan codes to USB usage codes. It is loaded from an embedded JSON resource by
        /// Initialize on Dragons10 only, with keys written like "0x1E" and hex-string values.
        /// </summary>
        private Dictionary<string, string> _dragonKeyMapTable;                //Dragon键
        /// <summary>
        /// Makes OnMacroMainUILoaded send its count metrics on the first load only.
        /// </summary>
        private bool isUILoaded;
        /// <summary>
        /// Set by SetEditorPageRecordBtnStatus when recording restarts from Resume. The next
        /// recorded key then gets a zero delay instead of one spanning the pause, and
        /// SetInputKeyToList clears the flag again.
        /// </summary>
        private bool isResumeClick;

        /// <summary>
        /// The key-down and key-up rows of the pair being edited. SetInputKeyMessge(false) sets
        /// both to null, so callers that still need them must use them before that call.
        /// </summary>
        private InputKeyInfo EditingDownSingleKey; //正编辑按键
        private InputKeyInfo EditingUpSingleKey;   //正编辑按键

        /// <summary>
        /// The editor items from here down are created by the Get* properties the view binds to,
        /// and the handlers then change them. Reading a property again puts a new item in the
        /// field, and the handlers drive that newest item.
        /// </summary>
        private IMenuItem EditorPageVisible;
        private IMenuItem EditorPageSaveButton;
        private IMenuItem EditorPageRecordButton;
        private IMenuItem EditorPageCancelButton;
        /// <summary>
        /// Error text shown above the editor when a name is blank or already in use;
        /// OnEditorPageSaveClick sets its text and visibility.
        /// </summary>
        private IMenuItem EditorPageErrorMacroMessage;
        /// <summary>
        /// The editor's working copy. Edits change only this object until Save clones it into
        /// _tmpSeletcItemSrc or into a new row.
        /// </summary>
        private IMacroKeyItem EditorPageEditingItem;
        private IMenuItem EditorPageDelayOptionInfoBtn;
        private IMenuItem EditorPageDelayOptionInfoTip;
        private IMenuItem EditorPageInputKeyInfoBtn;
        private IMenuItem EditorPageInputKeyInfoTip;
        private IMenuItem EditorPageInputKeyPanelFocus;
        /// <summary>
        /// Prompt under the key panel. SetInputKeyMessge switches it between the click-a-key text
        /// and the input-a-new-key text.
        /// </summary>
        private IMacroKeyDataContent EditorPageInputKeyMessage;
        private IMenuItem BtnClear;
        private IMenuItem BtnUndo;
        /// <summary>
        /// Holds the custom-delay option item built by GetDelayCustom. Its MenuEnabled is switched
        /// off once the macro uses custom delays.
        /// </summary>
        private IMenuItem EditorPageCustomDelyMask;
        /// <summary>
        /// Mask over the empty key panel that carries the Record or start-typing prompt. It is
        /// hidden once keys exist.
        /// </summary>
        private IMenuItem EditorPageInputPanelMask;
        private IMenuItem RecordDot;
        private IMenuItem DataGridMask;
        /// <summary>
        /// Visibility of the delete confirmation overlay. DelMaskMacroName carries both the shown
        /// text and the bare macro name for OnDeleteYes.
        /// </summary>
        private IMenuItem DelMaskVisible;
        private IMenuItem DelMaskMacroName;
        private IMenuItem WelComePage;

        /// <summary>
        /// Maps modifier-plus-P enum values to the labels used as registry value names under the
        /// profile key and as entries in AssignedMacroKey. SetMacrosToSystemInfoService and
        /// GetAssignedMacroKeys translate enum values through it.
        /// </summary>
        private readonly Dictionary<EnumMacroKeyMarlins, string> _fnMarlinMacroKeys = new Dictionary<EnumMacroKeyMarlins, string>()
        {
            {EnumMacroKeyMarlins.ALT_P1,"Alt+P1"},
            {EnumMacroKeyMarlins.ALT_P2,"Alt+P2"},
            {EnumMacroKeyMarlins.ALT_P3,"Alt+P3"},
            {EnumMacroKeyMarlins.ALT_P4,"Alt+P4"},
            {EnumMacroKeyMarlins.ALT_P5,"Alt+P5"},
            {EnumMacroKeyMarlins.ALT_P6,"Alt+P6"},
            {EnumMacroKeyMarlins.CTRL_P1,"Ctrl+P1"},
            {EnumMacroKeyMarlins.CTRL_P2,"Ctrl+P2"},
            {EnumMacroKeyMarlins.CTRL_P3,"Ctrl+P3"},
            {EnumMacroKeyMarlins.CTRL_P4,"Ctrl+P4"},
            {EnumMacroKeyMarlins.CTRL_P5,"Ctrl+P5"},
            {EnumMacroKeyMarlins.CTRL_P6,"Ctrl+P6"},
            {EnumMacroKeyMarlins.SHIFT_P1,"Shift+P1"},
            {EnumMacroKeyMarlins.SHIFT_P2,"Shift+P2"},
            {EnumMacroKeyMarlins.SHIFT_P3,"Shift+P3"},
            {EnumMacroKeyMarlins.SHIFT_P4,"Shift+P4"},
            {EnumMacroKeyMarlins.SHIFT_P5,"Shift+P5"},
            {EnumMacroKeyMarlins.SHIFT_P6,"Shift+P6"},
            {EnumMacroKeyMarlins.FN_P1,"Fn+P1"},
            {EnumMacroKeyMarlins.FN_P2,"Fn+P2"},
            {EnumMacroKeyMarlins.FN_P3,"Fn+P3"},
            {EnumMacroKeyMarlins.FN_P4,"Fn+P4"},
            {EnumMacroKeyMarlins.FN_P5,"Fn+P5"},
            {EnumMacroKeyMarlins.FN_P6,"Fn+P6"}
        };
        /// <summary>
        /// Fn labels for Dragons10. GetDragonKeyEnum looks them up in reverse, and
        /// OnMacroModeKeyClick uses the values as the Fn-mode row labels on every platform.
        /// </summary>
        private readonly Dictionary<EnumMacroKeyDragons, string> _fnDragonMacroKeys = new Dictionary<EnumMacroKeyDragons, string>()
        {
            {EnumMacroKeyDragons.FN_P1,"Fn+P1"},
            {EnumMacroKeyDragons.FN_P2,"Fn+P2"},
            {EnumMacroKeyDragons.FN_P3,"Fn+P3"},
            {EnumMacroKeyDragons.FN_P4,"Fn+P4"},
            {EnumMacroKeyDragons.FN_P5,"Fn+P5"},
            {EnumMacroKeyDragons.FN_P6,"Fn+P6"}
        };

        /// <summary>
        /// Analytics actions keyed by row label. OnCbxSelectionChanged indexes this table with the
        /// row's KeyName, so every label a row can show must be a key here, or the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, HPAMacroAction> _hpaCreateKeyMapping = new Dictionary<string, HPAMacroAction>()
        {
            {"P1",HPAMacroAction.CreateNew_P1},
            {"P2",HPAMacroAction.CreateNew_P2},
            {"P3",HPAMacroAction.CreateNew_P3},
            {"P4",HPAMacroAction.CreateNew_P4},
            {"P5",HPAMacroAction.CreateNew_P5},
            {"P6",HPAMacroAction.CreateNew_P6},
            {"Fn+P1",HPAMacroAction.CreateNew_FNP1},
            {"Fn+P2",HPAMacroAction.CreateNew_FNP2},
            {"Fn+P3",HPAMacroAction.CreateNew_FNP3},
            {"Fn+P4",HPAMacroAction.CreateNew_FNP4},
            {"Fn+P5",HPAMacroAction.CreateNew_FNP5},
            {"Fn+P6",HPAMacroAction.CreateNew_FNP6}
        };
        /// <summary>
        /// Same labels as the create table, for assigning a macro to a row.
        /// </summary>
        private readonly Dictionary<string, HPAMacroAction> _hpaAssignKeyMapping = new Dictionary<string, HPAMacroAction>()
        {
            {"P1",HPAMacroAction.Assign_P1},
            {"P2",HPAMacroAction.Assign_P2},
            {"P3",HPAMacroAction.Assign_P3},
            {"P4",HPAMacroAction.Assign_P4},
            {"P5",HPAMacroAction.Assign_P5},
            {"P6",HPAMacroAction.Assign_P6},
            {"Fn+P1",HPAMacroAction.Assign_FNP1},
            {"Fn+P2",HPAMacroAction.Assign_FNP2},
            {"Fn+P3",HPAMacroAction.Assign_FNP3},
            {"Fn+P4",HPAMacroAction.Assign_FNP4},
            {"Fn+P5",HPAMacroAction.Assign_FNP5},
            {"Fn+P6",HPAMacroAction.Assign_FNP6}
        };
        /// <summary>
        /// Same labels again, for setting a row back to unassigned.
        /// </summary>
        private readonly Dictionary<string, HPAMacroAction> _hpaUnAssignKeyMapping = new Dictionary<string, HPAMacroAction>()
        {
            {"P1",HPAMacroAction.UnAssign_P1},
            {"P2",HPAMacroAction.UnAssign_P2},
            {"P3",HPAMacroAction.UnAssign_P3},
            {"P4",HPAMacroAction.UnAssign_P4},
            {"P5",HPAMacroAction.UnAssign_P5},
            {"P6",HPAMacroAction.UnAssign_P6},
            {"Fn+P1",HPAMacroAction.UnAssign_FNP1},
            {"Fn+P2",HPAMacroAction.UnAssign_FNP2},
            {"Fn+P3",HPAMacroAction.UnAssign_FNP3},
            {"Fn+P4",HPAMacroAction.UnAssign_FNP4},
            {"Fn+P5",HPAMacroAction.UnAssign_FNP5},
            {"Fn+P6",HPAMacroAction.UnAssign_FNP6}
        };

        /// <summary>
        /// Keys whose scan code travels behind an 0xE0 prefix, mapped to that scan code. The
        /// encoders add the prefix when a row's VKey is listed here, SetInputKeyInfo takes the scan
        /// code from this table, and GetVKeyFromScanCode uses the Win and right Ctrl/Alt entries.
        /// </summary>
        private readonly Dictionary<Key, byte> ExtensionKeyMap = new Dictionary<Key, byte>()
        {
            {Key.Home,0x47},
            {Key.End,0x4F},
            {Key.Insert,0x52},
            {Key.Delete,0x53},
            {Key.Prior,0x49},
            {Key.Next,0x51},
            {Key.Right,0x4D},
            {Key.Left,0x4B},
            {Key.Up,0x48},
            {Key.Down,0x50},
            {Key.LWin,0x5B},
            {Key.RWin,0x5C},
            {Key.RightCtrl,0x1D},
            {Key.RightAlt,0x38}
        };
        /// <summary>
        /// Numpad digit keys are encoded with the digit-row scan codes by GetECScanCode. For
        /// example, NumPad0 becomes 0x0B and its key-up becomes 0x8B (0x0B + 128).
        /// </summary>
        private readonly Dictionary<Key, byte> NumPadKeyToDigitalMap = new Dictionary<Key, byte>()
        { 
            {Key.NumPad0,0x0B},
            {Key.NumPad1,0x02},
            {Key.NumPad2,0x03},
            {Key.NumPad3,0x04},
            {Key.NumPad4,0x05},
            {Key.NumPad5,0x06},
            {Key.NumPad6,0x07},
            {Key.NumPad7,0x08},
            {Key.NumPad8,0x09},
            {Key.NumPad9,0x0A}
        };
        /// <summary>
        /// Maps non-extended numpad scan codes to the numpad virtual keys 0x60–0x69 for
        /// GetVKeyFromScanCode; for example, 0x52 becomes 0x60 (NumPad0). The same scan codes
        /// behind 0xE0 are navigation keys, such as 0x52 for Insert, and do not use this table.
        /// </summary>
        private readonly Dictionary<byte, byte> NumPadScanCodeToVKeyMap = new Dictionary<byte, byte>()
        {
            {0x52,0x60 },
            {0x4F,0x61 },
            {0x50,0x62 },
            {0x51,0x63 },
            {0x4B,0x64 },
            {0x4C,0x65 },
            {0x4D,0x66 },
            {0x47,0x67 },
            {0x48,0x68 },
            {0x49,0x69 }
        };
        /// <summary>
        /// Display labels for punctuation keys, and for Key.Next, which is shown as PageDown. Every
        /// place that sets a row's KeyName applies this table. FindOppositeKey and the delete
        /// handler pair rows by that label.
        /// </summary>
        private readonly Dictionary<Key, string> OEMKeyNameMap = new Dictionary<Key, string>()
        {
            {Key.Oem3,"` ~"},
            {Key.OemMinus,"- _" },
            {Key.OemPlus,"+ =" },
            {Key.Oem4,"[ {" },
            {Key.Oem6,"] }" },
            {Key.Oem1,"; :" },
            {Key.Oem7,"' \"" },
            {Key.OemComma,", <" },
            {Key.OemPeriod,". >" },
            {Key.Oem2,"/ ?" },
            {Key.Oem5,"\\ |" },
            {Key.Next,"PageDown" }
        };
        private ObservableCollection<InputKeyInfo> tmpKeyInfoforUndo = new ObservableCollection<InputKeyInfo>();

        /// <summary>
        /// Watches recorded keys during one recording session. It is reset on each Record click,
        /// and a match from CheckInputSpecialKeys makes SetInputKeyToList stop recording.
        /// </summary>
        private readonly MacroKeysSpecialChecker _checker = new MacroKeysSpecialChecker();

        /// <summary>
        /// Start point for recorded timestamps, taken when the model is constructed.
        /// DateTimeToTimeStamp returns the milliseconds elapsed since then.
        /// </summary>
        DateTime dtInput = DateTime.Now;          

        #endregion  

        #region USBKeyMap

        /// <summary>
        /// Win32 translation between virtual keys and scan codes. The code uses map type 0 (virtual
        /// key to scan code) and map type 3 (scan code to a virtual key that tells left from
        /// right).
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern uint MapVirtualKey(uint uCode, uint uMapType);

        /// <summary>
        /// One entry point for reading and writing under HKEY_CURRENT_USER, chosen by the
        /// arguments. An empty regKey with isProcMultiValues false returns 1 or 0 for whether
        /// regPath already existed. A null setValue reads one value, or with isProcMultiValues
        /// every value of regPath\regKey into a dictionary. Any other setValue is written with
        /// valueKind. A missing regPath is created first in every mode, and a value that is absent
        /// on a single read leaves procResult false.
        /// </summary>
        private ProcRegResult ProcRegistryValues(string regPath, string regKey, bool isProcMultiValues = false, object setValue = null, RegistryValueDataTypes valueKind = RegistryValueDataTypes.Dword)
        {
            // procRegData starts as setValue, so any non-null setValue, including string.Empty,
            // selects the write branch.
            var procResult = new ProcRegResult() { procResult = false, procRegData = setValue };
            var regExited = 1;  //默认已存在
            //Get RegIsExists
            var xReg = Registry.CurrentUser.OpenSubKey(regPath, true);
            if (xReg == null)
            {
                // Because of this create, a read on a new path also leaves an empty key behind.
                xReg = Registry.CurrentUser.CreateSubKey(regPath, true);
                regExited = 0;  //无此key
            }
            // Existence probe. GetMacrosFromReg uses a 0 result to seed empty assignment values in
            // a profile key that was just created.
            if (!isProcMultiValues && string.IsNullOrEmpty(regKey))
            {
                procResult.procResult = true;
                // procRegData is a boxed int here, and GetMacrosFromReg casts it straight to int.
                procResult.procRegData = regExited;
                return procResult;
            }

            if (procResult.procRegData is null)
            {
                if (!isProcMultiValues)
                {
                    //默认Get
                    var regVal = xReg.GetValue(regKey);
                    if (regVal != null)
                    {
                        // The native kind is converted to RegistryValueDataTypes so the result can
                        // go to GetRegistryValuesToObject.
                        var _regValKind = xReg.GetValueKind(regKey);
                        procResult.procResult = true;
                        //to Our JsonModel
                        procResult.procRegData = new RegistryValueResult()
                        {
                            DataType = GetFusionValueKind(_regValKind),
                            DataValue = regVal
                        };
                    }
                }
                else
                {
                    // Multi-get opens regPath\regKey, not regPath. If that subkey does not exist,
                    // OpenSubKey returns null and the GetValueNames call below throws;
                    // GetMacrosFromReg catches and logs this per macro.
                    xReg = Registry.CurrentUser.OpenSubKey(regPath + "\\" + regKey, true);
                    Dictionary<string, RegistryValueResult> readValues = new Dictionary<string, RegistryValueResult>();
                    //Get Multi
                    foreach (string regVal in xReg.GetValueNames())
                    {
                        var _regValObj = xReg.GetValue(regVal);
                        if (_regValObj != null)
                        {
                            var _regValKind = xReg.GetValueKind(regVal);
                            readValues.Add(regVal, new RegistryValueResult()
                            {
                                DataType = GetFusionValueKind(_regValKind),
                                DataValue = _regValObj
                            });
                        }
                    }
                    procResult.procResult = true;
                    // On this path callers cast procRegData to Dictionary<string,
                    // RegistryValueResult>.
                    procResult.procRegData = readValues;
                }
                xReg.Dispose();
            }
            else
            {
                //Set
                //产品需求-没有就一定要建
                xReg.SetValue(regKey, procResult.procRegData, GetNativeValueKind(valueKind));
                // A write reports success without reading the value back, and exceptions from
                // SetValue reach the caller.
                procResult.procResult = true;
            }
            return procResult;
        }

        /// <summary>
        /// To Our Structure
        /// </summary>
        /// <param name="vKind"></param>
        /// <returns></returns>
        private RegistryValueDataTypes GetFusionValueKind(RegistryValueKind vKind)
        {
            // Kinds without a case, such as None or Unknown, fall back to String. DWordLE and
            // DWordBE only ever appear in the other direction.
            RegistryValueDataTypes fusionValKind = RegistryValueDataTypes.String;
            switch (vKind)
            {
                case RegistryValueKind.String:
                    fusionValKind = RegistryValueDataTypes.String;
                    break;
                case RegistryValueKind.ExpandString:
                    fusionValKind = RegistryValueDataTypes.ExpandString;
                    break;
                case RegistryValueKind.Binary:
                    fusionValKind = RegistryValueDataTypes.Binary;
                    break;
                case RegistryValueKind.DWord:
                    fusionValKind = RegistryValueDataTypes.Dword;
                    break;
                case RegistryValueKind.MultiString:
                    fusionValKind = RegistryValueDataTypes.MultiString;
                    break;
                case RegistryValueKind.QWord:
                    fusionValKind = RegistryValueDataTypes.QWord;
                    break;
                default:
                    break;
            }
            return fusionValKind;
        }

        /// <summary>
        /// To Native
        /// </summary>
        /// <param name="valueKind"></param>
        /// <returns></returns>
        private RegistryValueKind GetNativeValueKind(RegistryValueDataTypes valueKind)
        {
            // Both Dword and DWordLE become DWord, DWordBE becomes Unknown, and any type without a
            // case becomes String.
            var nativeValueKind = RegistryValueKind.String;
            switch (valueKind)
            {
                case RegistryValueDataTypes.String:
                    nativeValueKind = RegistryValueKind.String;
                    break;
                case RegistryValueDataTypes.ExpandString:
                    nativeValueKind = RegistryValueKind.ExpandString;
                    break;
                case RegistryValueDataTypes.Binary:
                    nativeValueKind = RegistryValueKind.Binary;
                    break;
                case RegistryValueDataTypes.Dword:
                    nativeValueKind = RegistryValueKind.DWord;
                    break;
                case RegistryValueDataTypes.DWordLE:
                    nativeValueKind = RegistryValueKind.DWord;
                    break;
                case RegistryValueDataTypes.DWordBE:
                    nativeValueKind = RegistryValueKind.Unknown;
                    break;
                case RegistryValueDataTypes.MultiString:
                    nativeValueKind = RegistryValueKind.MultiString;
                    break;
                case RegistryValueDataTypes.QWord:
                    nativeValueKind = RegistryValueKind.QWord;
                    break;
                default:
                    break;
            }
            return nativeValueKind;
        }

        /// <summary>
        /// Builds one grid and combo row: the name item plus edit and delete buttons. Their
        /// commands receive a macro name, which OnEditMacroClick and OnDeleteMacroClick look up in
        /// _macrosItemSource. Initialize builds the two holder rows with isRowVisible false.
        /// </summary>
        private MacroKeyItem GetMacrosItem(string itemName, bool isRowVisible = true, bool isEdVisible = false)
        {
            var macroName = new MacroMenuItem()
            {
                MenuName = itemName,
                MenuStyle = Application.Current.Resources["sMacroNameEditBoxEdit"] as Style,
                MenuBorderBrush = Application.Current.Resources["TitleBackgroundColor"] as SolidColorBrush
            };
            return new MacroKeyItem()
            {
                MacroName = macroName,
                EditableVisible = isEdVisible,
                RowVisible = isRowVisible,
                DataGridBtns = new ObservableCollection<IMenuItem>()
                {
                    new MenuItem()
                    {
                        MenuImage = "/IXVEVO.Omen.MacrosModule;component/Assets/edit3x.png",
                        MenuStyle = Application.Current.Resources["MacroBtns"] as Style,
                        MenuCommand = new DelegateCommand<string>(OnEditMacroClick)
                    },
                    new MenuItem()
                    {
                        MenuImage = "/IXVEVO.Omen.MacrosModule;component/Assets/delete-icon.png",
                        MenuStyle = Application.Current.Resources["MacroBtns"] as Style,
                        MenuCommand = new DelegateCommand<string>(OnDeleteMacroClick)
                    }
                }
            };
        }

        /// <summary>
        /// Runs when the delete started by OnDeleteMacroClick is confirmed; that method left the
        /// macro name in DelMaskMacroName.MenuData. It unassigns every key the macro held, pushes
        /// the change to the device, and deletes the macro's registry subtree. It removes the row
        /// only if the subtree is really gone, then renumbers the stored order of the remaining
        /// rows.
        /// </summary>
        private void OnDeleteYes(string obj)
        {
            var g = Guid.NewGuid();
            var trackingId = g.ToString();

            // The row is found by exact, case-sensitive name.
            MacroKeyItem _tmpDItem = _macrosItemSource.FirstOrDefault(x => x.MacroName.MenuName.Equals(DelMaskMacroName.MenuData));
            // Each assigned key's profile value becomes an empty string, the same unassigned state
            // that SetMacroKeyRegKeys seeds. On Dragons10 each key is also sent to the device on
            // its own.
            foreach (var acKey in _tmpDItem.AssignedMacroKey)
            {
                ProcRegistryValues(platformInfo.RegProfilePath, acKey, false, string.Empty, RegistryValueDataTypes.String);                         //空串

                if (platformInfo.Platform == DeviceEnums.DeviceType.Dragons10)
                {
                    EnumMacroKeyDragons acDKey = GetDragonKeyEnum(acKey);
                    SetMacrosToSystemInfoService(platformInfo.Platform, acDKey, null);
                }
            }
            // Other platforms rebuild and send the whole assignment buffer once, after the loop.
            // The P1 argument is ignored on that path.
            switch (platformInfo.Platform)
            {
                case DeviceEnums.DeviceType.Dragons10:
                    break;
                default:
                    SetMacrosToSystemInfoService(platformInfo.Platform, EnumMacroKeyDragons.P1, null);
                    break;
            }
            string tmpMsg = "Cap Reg Delete done";

            var _tobeDel = Path.Combine(platformInfo.RegMacrosPath, _tmpDItem.MacroName.MenuName);
            // The key is opened again afterwards to check that the delete took effect before the
            // row is removed.
            Registry.CurrentUser.DeleteSubKeyTree(_tobeDel);

            var _da = Registry.CurrentUser.OpenSubKey(_tobeDel);
            if (_da != null)
            {
                tmpMsg += "Cap Reg Delete failed";
            }
            else
            {
                _macrosItemSource.Remove(_tmpDItem);
            }
            this.LogInfo("MacroModule Delete Key " + tmpMsg);
            //Save All Order
            for (var i = 1; i < _macrosItemSource.Count; i++)
            {
                // The loop starts at 1 to skip the "Create new" holder, and the "Unassigned"
                // holder is skipped by name. Each stored macro gets its list index as "order"; for
                // example, after deleting the second of three macros, the third moves from order 3
                // to order 2.
                if (_macrosItemSource[i].MacroName.MenuName.Equals(Resources.Text_Create_new) || _macrosItemSource[i].MacroName.MenuName.Equals(Resources.Text_Unassigned))
                {
                    //NA
                }
                else
                {
                    _macrosItemSource[i].MacroOrder = i;
                    var k = ProcRegistryValues(Path.Combine(platformInfo.RegMacrosPath, _macrosItemSource[i].MacroName.MenuName), "order", false, i);
                    if (!k.procResult)
                    {
                        this.LogInfo($"MacroModule Save Order error {_macrosItemSource[i].MacroName.MenuName}, {i}");
                    }
                }
            }           

            // A count of two means only the holders are left, so the empty-list mask is shown.
            if (_macrosItemSource.Count==2)
            {
                DataGridMask.MenuVisibility = true;
            }
            DelMaskVisible.MenuVisibility = false;

            #region Analytics
            // Analytics: the screen dimension plus a popup event carrying the confirmation
            // outcome, and a telemetry event with the same tracking id.
            _analyticsService.SetCustomDimension(trackingId,
                19, EnumHPACustomDimScreen.MacrosControl.ToString(), false);
            _analyticsService.TrackEvent(trackingId,
                HPAMacroCategory.Popup.ToString(),
                HPAMacroAction.Yes.ToString(),
                HPAMacroAction.DeleteMacroConfirmation.ToString(),
                0, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                $"TrackID={trackingId}, Category=MacrosModule, Action={nameof(OnDeleteYes)}");
            #endregion
        }

        /// <summary>
        /// Closes the confirmation without any change and reports the cancel under the same popup
        /// event.
        /// </summary>
        private void OnDeleteCancel(string obj)
        {
            var g = Guid.NewGuid();
            var trackingId = g.ToString();
            DelMaskVisible.MenuVisibility = false;

            #region Analytics
            _analyticsService.SetCustomDimension(trackingId,
                19, EnumHPACustomDimScreen.MacrosControl.ToString(), false);
            _analyticsService.TrackEvent(trackingId,
                HPAMacroCategory.Popup.ToString(),
                HPAMacroAction.Cancel.ToString(),
                HPAMacroAction.DeleteMacroConfirmation.ToString(),
                0, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                $"TrackID={trackingId}, Category=MacrosModule, Action={nameof(OnDeleteCancel)}");
            #endregion
        }

        /// <summary>
        /// Opens the delete confirmation. The quoted name goes into DelMaskMacroName.MenuName for
        /// display, while the bare name in MenuData is what OnDeleteYes searches for.
        /// </summary>
        private void OnDeleteMacroClick(string obj)
        {
            var g = Guid.NewGuid();
            var trackingId = g.ToString();

            DelMaskVisible.MenuVisibility = true;
            DelMaskMacroName.MenuName = " \"" + obj + "\"?";
            DelMaskMacroName.MenuData = obj;

            #region Analytics
            _analyticsService.SetCustomDimension(trackingId, 
                19, EnumHPACustomDimScreen.MacrosControl.ToString(), false);
            _analyticsService.TrackEvent(trackingId,
                HPAMacroCategory.Popup.ToString(),
                HPAMacroAction.Displayed.ToString(),
                HPAMacroAction.DeleteMacroConfirmation.ToString(),
                0, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                $"TrackID={trackingId}, Category=MacrosModule, Action={nameof(OnDeleteMacroClick)}");
            #endregion
        }

        /// <summary>
        /// Opens the editor on an existing macro. It marks the macro as being edited, shows the
        /// editor page, copies the macro into EditorPageEditingItem, and sets the key panel and the
        /// Record button by whether the copy has any keys.
        /// </summary>
        private void OnEditMacroClick(string obj)
        {
            var g = Guid.NewGuid();
            var trackingId = g.ToString();
            _tmpSeletcItemSrc = _macrosItemSource.FirstOrDefault(x => x.MacroName.MenuName.Equals(obj));

            EditorPageCustomDelyMask.MenuEnabled = true;
            // The custom-delay option is disabled when the macro already uses or holds custom
            // delays. OnInputKeyTextKeyDown does the same when a delay is typed in.
            if (_tmpSeletcItemSrc.KeyDelayOption == DelayOptions.CustomDelay || (_tmpSeletcItemSrc.InputKeysCustomDelay!=null && _tmpSeletcItemSrc.InputKeysCustomDelay.Count > 0))
            {
                EditorPageCustomDelyMask.MenuEnabled = false;
            }

            // The status is copied into the editor item by the clone below, and later save and
            // analytics code reads it there.
            _tmpSeletcItemSrc.KeyItemStatus = ItemStatus.Edit;         //编辑

            // CloneMacrokeyItem below picks its direction from EditorPageVisible.MenuVisibility.
            // Only while that is true does it load the stored list for the macro's delay option
            // into InputKeys, which is what editing needs.
            EditorPageVisible.MenuCommand.Execute(EditorPageVisible.MenuData); //显示

            CloneMacrokeyItem(_tmpSeletcItemSrc, EditorPageEditingItem as MacroKeyItem);    //在 clone中修改 不影响 tmp
            EditorPageErrorMacroMessage.MenuVisibility = false;
            // A macro with keys opens paused on Resume, so new keys are appended only after the
            // user presses the button. An empty macro opens on Record with the prompt mask.
            if (EditorPageEditingItem.InputKeys.Count > 0)
            {
                EditorPageInputPanelMask.MenuVisibility = false;        //遮罩版内容不显示
                EditorPageInputKeyMessage.IsVisible = true;             //已有数据 显示数据
                SetEditorPageRecordBtnStatus(RecordStatus.Resume);      //Resume
            }
            else
            {
                EditorPageInputPanelMask.MenuVisibility = true;
                EditorPageInputKeyMessage.IsVisible = false;
                SetEditorPageRecordBtnStatus(RecordStatus.Record);      //Record
            }
            // Save stays disabled until something changes: recording, a delay option, a key edit,
            // a delete or a clear.
            EditorPageSaveButton.MenuEnabled = false;

            #region Analytics
            // The editor view and the edit event are tracked under separate tracking ids.
            _analyticsService.TrackView(trackingId, "/create_macro");
            g = Guid.NewGuid();
            trackingId = g.ToString();
            _analyticsService.SetCustomDimension(trackingId,
                19,
                EnumHPACustomDimScreen.Macros.ToString(), false);
            _analyticsService.TrackEvent(trackingId, HPAMacroCategory.MacroKeys.ToString(), HPAMacroAction.EditMacro.ToString(), string.Empty, 0, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackingId}, Category=MacrosModule, Action={HPAMacroAction.EditMacro.ToString()}");
            #endregion
        }

        /// <summary>
        /// Converts only two types: Binary is returned as read and Dword as int. Every other type
        /// gives null, and the callers skip null, so a value such as "order" stored as a string is
        /// ignored on load.
        /// </summary>
        private object GetRegistryValuesToObject(RegistryValueResult inVal)
        {
            object returnVal = null;
            switch (inVal.DataType)
            {
                case RegistryValueDataTypes.Binary:
                    returnVal = inVal.DataValue;
                    break;
                case RegistryValueDataTypes.Dword:
                    returnVal = Convert.ChangeType(inVal.DataValue, typeof(int));
                    break;
                default:
                    break;
            }

            return returnVal;
        }

        /// <summary>
        /// 扫描码转VKEY
        /// </summary>
        /// <param name="item"></param>
        /// <param name="bScanCode"></param>
        /// <param name="isExtensionKey"></param>
        private void GetVKeyFromScanCode(InputKeyInfo item, byte bScanCode, bool isExtensionKey)
        {
            uint vKeyUint = 0;
            if (item.Type == KeyInfoType.KeyUp)
            {
                // Example: a stored 0x9E (key-up) is translated as 0x1E and kept on the row as
                // 0x9E.
                bScanCode -= 0x80;
            }
            // The Win scan codes 0x5B and 0x5C equal the Windows virtual-key codes of the Win
            // keys, so they are used unchanged.
            if (bScanCode == ExtensionKeyMap[Key.LWin] || bScanCode == ExtensionKeyMap[Key.RWin])
            {
                vKeyUint = bScanCode;
            }
            else if (!isExtensionKey && NumPadScanCodeToVKeyMap.ContainsKey(bScanCode))
            {
                // Without an 0xE0 prefix, 0x47–0x52 are numpad scan codes, so they map to numpad
                // virtual keys instead of the navigation keys that share those codes.
                vKeyUint = NumPadScanCodeToVKeyMap[bScanCode];
            }
            else
            {
                // Map type 3 returns left- or right-specific virtual keys; for example, 0x1D
                // becomes VK_LCONTROL (0xA2).
                vKeyUint = MapVirtualKey(bScanCode, 0x03);
            }
            if (isExtensionKey)
            {
                // Right Ctrl and right Alt share scan codes with the left keys and differ only by
                // the prefix. Each right virtual key is one above its left key, so 0xA2 becomes
                // 0xA3 (VK_RCONTROL) and 0xA4 becomes 0xA5 (VK_RMENU).
                if (bScanCode == ExtensionKeyMap[Key.RightCtrl] || bScanCode == ExtensionKeyMap[Key.RightAlt])
                {
                    vKeyUint++;
                }
            }
            // KeyInterop turns the Win32 virtual-key code into a WPF Key; for example, 0xA3
            // becomes Key.RightCtrl.
            item.VKey = KeyInterop.KeyFromVirtualKey((int)vKeyUint);
            item.ScanCode = bScanCode;
            if (item.Type == KeyInfoType.KeyUp)
            {
                item.ScanCode += 0x80;
            }
            if (platformInfo.Platform == DeviceEnums.DeviceType.Dragons10)
            {
                // Dragons10 rows also carry the USB usage code that ExchangeScanCodeToUSBKeyboard
                // derives from VKey and ScanCode.
                item.USBKeyboard = ExchangeScanCodeToUSBKeyboard(item);
            }
        }

        /// <summary>
        /// 获取 KeyInfos 从 From System EC
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private ObservableCollection<InputKeyInfo> GetBytesFromEC(byte[] data)
        {
            // Decodes the format SetBytesToEC writes. After the leading length byte, 0xE0 marks
            // the next scan code as extended and 0xFF introduces a delay byte. Any other byte is a
            // scan code: below 0x80 a key-down, 0x80 or higher a key-up. Each key row gets its
            // list index as the delete button's MenuData, plus default colors and an arrow image.
            ObservableCollection<InputKeyInfo> retInputInfos = new ObservableCollection<InputKeyInfo>();
            InputKeyInfo newKey;
            Style kStyle = null;
            string kImg = string.Empty;
            bool isExtensionKey = false;
            //从1开始，索引0是数据长度
            for (int i = 1; i < data.Count(); i++)
            {
                // 224 is 0xE0. It produces no row and only flags the next scan code.
                if (data[i] == 224)
                {
                    isExtensionKey = true;
                }
                else
                {
                    newKey = new InputKeyInfo();
                    if (data[i] == 255)
                    {
                        newKey.Type = KeyInfoType.DelayTime;
                        // Chained delay pairs are summed: FF FF FF 2D reads 255 and then adds
                        // 0x2D, giving 300, which mirrors how the encoders split long delays into
                        // 255 chunks. After the loop, i rests on the last delay byte, and the for
                        // loop steps past it.
                        newKey.DelayTime = data[++i];
                        int j = i + 1;
                        while (j < data.Count())
                        {
                            if (data[j] != 255)
                            {
                                break;
                            }
                            newKey.DelayTime += data[++j];
                            ++i;
                            ++j;
                            ++i;
                        }
                        retInputInfos.Add(newKey);
                    }
                    else
                    {
                        // Same as data[i] < 0x80: the high bit marks a release.
                        if (data[i]-0x80 < 0)
                        {
                            newKey.Type = KeyInfoType.KeyDown;
                        } else
                        {
                            newKey.Type = KeyInfoType.KeyUp;
                        }
                        GetVKeyFromScanCode(newKey, data[i], isExtensionKey);
                        retInputInfos.Add(newKey);
                        // The extended flag applies to one scan code only.
                        if (isExtensionKey)
                        {
                            isExtensionKey = !isExtensionKey;
                        }
                        // The label comes from the WPF Key name unless OEMKeyNameMap has a
                        // friendlier one. Pairing code later matches rows by this label.
                        newKey.KeyName = newKey.VKey.ToString();

                        if (OEMKeyNameMap.ContainsKey(newKey.VKey))
                        {
                            newKey.KeyName = OEMKeyNameMap[newKey.VKey];
                        }

                        newKey.KeyForeground = Application.Current.Resources["DefaultBackgroundColor"] as SolidColorBrush;
                        newKey.KeyDefForeground = Application.Current.Resources["DefaultBackgroundColor"] as SolidColorBrush;
                        newKey.KeyBackground = Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush;
                        newKey.KeyDefBackground = Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush;

                        // The index counts delay rows too, so key rows sit at even positions when
                        // delays alternate with keys.
                        newKey.KeyDelButton = GetIMenuItem(true, string.Empty, Application.Current.Resources["sDelBtn"] as Style, true, false, true, (retInputInfos.Count - 1).ToString(), "/IXVEVO.Omen.MacrosModule;component/Assets/delete-icon.png");

                        kImg = "/IXVEVO.Omen.MacrosModule;component/Assets/up-arrow.png";
                        kStyle = Application.Current.Resources["ImgUpStyle"] as Style;
                        if (newKey.Type == KeyInfoType.KeyDown)
                        {
                            kImg = "/IXVEVO.Omen.MacrosModule;component/Assets/down-arrow.png";
                            kStyle = Application.Current.Resources["ImgDownStyle"] as Style;
                        }
                        newKey.ImgKeyUpDown = GetIMenuItem(true, string.Empty, kStyle, true, true, true, string.Empty, kImg);
                        newKey.ImgDefaultPath = kImg;
                    }
                }
                
            }
            return retInputInfos;
        }

        /// <summary>
        /// Builds the Dragons10 MCU record stream for one macro slot. The header is the macro
        /// number, then 0x00 for no keys or 0x02 otherwise, then a byte replaced by the record
        /// count at the end. Every key event appends a snapshot record: a 0x7N byte where N is the
        /// record length mod 16, the held-modifier mask, the codes of held non-modifier keys, and
        /// the following delay as a low and a high byte. Delays are folded into the key event
        /// before them.
        /// </summary>
        private byte[] SetBytesToEC_MCU_REG(ObservableCollection<InputKeyInfo> Items, int iMacroNum)
        {
            List<byte> retDatas = new List<byte>();
            // A null list yields the single byte 1, while an empty list yields the three header
            // bytes [number, 0, 0].
            if (Items == null)
            {
                retDatas.Insert(0, Convert.ToByte(retDatas.Count + 1));
                return retDatas.ToArray<byte>();
            }
            retDatas.Clear();
            retDatas.Add(Convert.ToByte(iMacroNum));
            if (Items.Count==0)
            {
                retDatas.Add(0x00);
            }
            else
            {
                retDatas.Add(0x02);
            }
            
            retDatas.Add(0x00);    //原来这个位置是循环次数，PM要求固定写00

            List<byte> byData = new List<byte>();
            uint iHIDModifyKeyNum = 0;
            uint iDelay = 0;
            uint iVkeyOut = 0;
            uint iNoofRec = 0;
            byData.Clear();
            // Working record: [0x70, modifiers, delay low, delay high]. Key codes are inserted at
            // index 2, ahead of the delay, so the delay always fills the last two bytes.
            byData.Add(0x70);
            byData.Add(0x00);
            byData.Add(0x00);
            byData.Add(0x00);
            uint UiHIDModifykey = 0;
            for (int i = 0; i < Items.Count; i++)
            {
                switch (Items[i].Type)
                {
                    case KeyInfoType.KeyDown:
                        iVkeyOut = ExchangeScanCodeToUSBKeyboard(Items[i]);
                        UiHIDModifykey = ByMakeModifykeyBytes(Items[i]);

                        if (UiHIDModifykey != 0)
                        {
                            // The first modifier also inserts a 0x00 key slot, which gives the
                            // 5-byte minimum record.
                            iHIDModifyKeyNum |= UiHIDModifykey;
                            byData[1] |= (byte)iHIDModifyKeyNum;

                            if (byData.Count == 4)
                            {
                                byData.Insert(2, 0x00);
                            }
                        }
                        else
                        {
                            bool isExisted = false;
                            // Key codes sit between index 2 and the two delay bytes. A key that is
                            // already held is not added twice.
                            for (int j = 2; j < byData.Count - 2; j++)
                            {
                                if (byData[j] == iVkeyOut)
                                {
                                    isExisted = true;
                                }
                            }
                            if (!isExisted)
                            {
                                // A 5-byte record whose only key slot is 0x00 reuses that slot
                                // instead of growing.
                                if (byData.Count == 5 && byData[2] == 0)
                                {
                                    byData[2] = (byte)iVkeyOut;
                                }
                                else
                                {
                                    byData.Insert(2, (byte)iVkeyOut);
                                }
                            }
                        }

                        //extract next times for delay
                        for (int j = i + 1; j < Items.Count; j++)
                        {
                            // Delay rows right after this event are summed into its record and
                            // skipped by advancing i.
                            if (Items[j].Type != KeyInfoType.DelayTime)
                                break;
                            iDelay += (uint)(Items[j].DelayTime);
                            i++;
                        }

                        // Example with one key: A down, 50 ms, A up gives 75 00 kk 32 00 and then
                        // 75 00 00 00 00, where kk is A's code from the mapping table. The header
                        // count becomes 2.
                        byData[byData.Count - 2] = (byte)((iDelay & 0xff));
                        byData[byData.Count - 1] = (byte)(((iDelay & MacroModelConsts.HIDDelayHightByteNum) >> 8));

                        uint uiMsgLen = 0x70;
                        // & 0x0F keeps the length in the low nibble, so a 5-byte record starts
                        // with 0x75.
                        uiMsgLen += (uint)(byData.Count & 0x0f);
                        byData[0] = (byte)uiMsgLen;
                        byData[1] = (byte)(iHIDModifyKeyNum);
                        // AddRange copies the current bytes, so later changes to byData affect
                        // only later records.
                        retDatas.AddRange(byData);
                        ++iNoofRec;
                        iDelay = 0;
                        break;
                    case KeyInfoType.KeyUp:
                        iVkeyOut = ExchangeScanCodeToUSBKeyboard(Items[i]);
                        UiHIDModifykey = ByMakeModifykeyBytes(Items[i]);

                        if (UiHIDModifykey != 0)
                        {
                            // XOR removes the bit that the modifier's key-down set; for example,
                            // mask 0x03 becomes 0x01 when LeftShift is released.
                            iHIDModifyKeyNum ^= UiHIDModifykey;
                            byData[1] = (byte)iHIDModifyKeyNum;
                        }
                        else
                        {
                            bool isExisted = false;
                            int foundIndex = 0;
                            for (int j = 2; j < byData.Count - 2; j++)
                            {
                                if (byData[j] == iVkeyOut)
                                {
                                    isExisted = true;
                                    foundIndex = j;
                                }
                            }                            
                            if (isExisted)
                            {
                                // With a single key slot the slot is zeroed so the record keeps
                                // its 5-byte shape. With more keys, the released key's byte is
                                // removed.
                                if (byData.Count == 5)
                                {
                                    byData[2] = 0x00;
                                }
                                else if (byData.Count > 5)
                                {
                                    byData.RemoveAt(foundIndex);
                                }
                            }                                                        
                        }

                        //extract next times for delay
                        for (int j = i + 1; j < Items.Count; j++)
                        {
                            if (Items[j].Type != KeyInfoType.DelayTime)
                                break;
                            iDelay += (uint)(Items[j].DelayTime);
                            i++;
                        }

                        byData[byData.Count - 2] = (byte)((iDelay & 0xff));
                        byData[byData.Count - 1] = (byte)(((iDelay & MacroModelConsts.HIDDelayHightByteNum) >> 8));

                        byData[0] = 0x70;
                        uint uiMsgLen2 = 0x70;
                        uiMsgLen2 += (uint)(byData.Count & 0x0f);
                        byData[0] = (byte)uiMsgLen2;
                        byData[1] = (byte)(iHIDModifyKeyNum);
                        retDatas.AddRange(byData);
                        ++iNoofRec;
                        iDelay = 0;
                        break;
                    case KeyInfoType.DelayTime:
                        // A delay that follows no key event, such as one before the first key,
                        // stays in iDelay and is added to the next record.
                        iDelay += (uint)Items[i].DelayTime;
                        break;
                    default:
                        break;
                }
            }

            // Index 2 ends up holding the number of records written.
            retDatas[2] = (byte)(iNoofRec);
            return retDatas.ToArray<byte>();
        }

        /// <summary>
        /// Returns the HIDModifyKeyNum bit for a modifier row and 0 for any other key. A scan code
        /// of 0x5B, or 0xDB (0x5B with the key-up bit), forces the LWin bit whatever the VKey is.
        /// </summary>
        private byte ByMakeModifykeyBytes(InputKeyInfo KeyInfoZ)
        {
            uint tempb = 0x00;
            switch (KeyInfoZ.VKey)
            {
                case Key.LeftCtrl:
                    tempb = (uint)HIDModifyKeyNum.LeftCtrl;

                    break;
                case Key.LeftShift:
                    tempb = (uint)HIDModifyKeyNum.LeftShift;
                    break;
                case Key.LeftAlt:
                    tempb = (uint)HIDModifyKeyNum.LeftAlt;
                    break;
                case Key.LWin:
                    tempb = (uint)HIDModifyKeyNum.LWin;
                    break;
                case Key.RightCtrl:
                    tempb = (uint)HIDModifyKeyNum.RightCtrl;
                    break;
                case Key.RightShift:
                    tempb = (uint)HIDModifyKeyNum.RightShift;
                    break;
                case Key.RightAlt:
                    tempb = (uint)HIDModifyKeyNum.RightAlt;
                    break;
                case Key.RWin:
                    tempb = (uint)HIDModifyKeyNum.RWin;
                    break;
                default:
                    break;
            }
            switch (KeyInfoZ.ScanCode)
            {
                case 0x5B:              //LWIN
                    tempb = (uint)HIDModifyKeyNum.LWin;
                    break;
                case 0xDB:
                    tempb = (uint)HIDModifyKeyNum.LWin;
                    break;
                default:
                    break;
            }
            return (byte)tempb;
        }

        /// <summary>
        /// Returns the USB HID usage code for a row. Navigation keys, which share scan codes with
        /// numpad keys, are fixed here. Any other key looks up its scan code, without the 0x80 bit,
        /// in _dragonKeyMapTable under "0x" plus two upper-case hex digits. A missing entry, or a
        /// table that was never loaded, is logged and gives 0.
        /// </summary>
        private uint ExchangeScanCodeToUSBKeyboard(InputKeyInfo inputKey)
        {
            switch (inputKey.VKey)
            {
                // These are usage codes from the USB HID keyboard page, for example 0x4F for Right
                // Arrow and 0x52 for Up Arrow.
                case Key.Next:
                    return 0x004e;
                case Key.Prior:
                    return 0x004b;
                case Key.Home:
                    return 0x004a;
                case Key.End:
                    return 0x004d;
                case Key.Up:
                    return 0x0052;
                case Key.Down:
                    return 0x0051;
                case Key.Left:
                    return 0x0050;
                case Key.Right:
                    return 0x004f;
                default:
                    uint retKeyCode = 0x0000;
                    try
                    {
                        uint keyCode = inputKey.ScanCode & 0x7F;
                        // Example: scan code 0x9E (key-up) becomes 0x1E and the lookup key "0x1E".
                        // The table value is parsed as hex.
                        string strHexKey = "0x" + keyCode.ToString("X").PadLeft(2, '0');
                        retKeyCode = Convert.ToUInt32(_dragonKeyMapTable[strHexKey], 16);
                    }
                    catch (System.Exception ex)
                    {
                        this.LogError("Macro Module ExchangeScanCodeToUSBKeyboard " + ex.Message);
                    }
                    return retKeyCode;
            }
        }
        /// <summary>
        /// Encodes rows like SetBytesToEC, but with delays in 10 ms units rounded up and with
        /// numpad digits as digit-row scan codes through GetECScanCode. Non-Dragons10 platforms
        /// keep this as the raw data that SetMacrosToSystemInfoService copies into the BIOS buffer.
        /// The leading byte counts every byte including itself, so a null or empty list gives [1].
        /// </summary>
        public byte[] SetBytesToEC10MsBase(ObservableCollection<InputKeyInfo> Items)
        {
            List<byte> retDatas = new List<byte>();
            if (Items == null)
            {
                retDatas.Insert(0, Convert.ToByte(retDatas.Count + 1));
                return retDatas.ToArray<byte>();
            }
            for (int i = 0; i < Items.Count; i++)
            {
                if (this.ExtensionKeyMap.ContainsKey(Items[i].VKey))
                {
                    // An extended key gets 0xE0 before its scan code, on both its key-down and
                    // key-up rows.
                    retDatas.Add(0xE0);
                }
                switch (Items[i].Type)
                {
                    case KeyInfoType.DelayTime:
                        double delayTime = Items[i].DelayTime;
                        // Example: 1234 ms becomes 124 units, and 3000 ms becomes 300 units,
                        // written as FF FF then FF 2D (255 + 45).
                        delayTime = Math.Ceiling(delayTime / 10);
                        while (delayTime - 255 > 0)
                        {
                            retDatas.Add(0xFF);
                            retDatas.Add(0xFF);
                            delayTime -= 255;
                        }
                        retDatas.Add(0xFF);
                        retDatas.Add((byte)delayTime);
                        break;
                    case KeyInfoType.KeyDown:
                    case KeyInfoType.KeyUp:
                        // Key rows already carry the key-up bit, and GetECScanCode adds it only
                        // for the remapped numpad codes.
                        retDatas.Add(GetECScanCode(Items[i]));
                        break;
                    default:
                        break;
                }
            }
            // Convert.ToByte throws OverflowException once the total passes 255 bytes. On these
            // platforms SetInputKeyToList stops accepting keys at 155 bytes.
            retDatas.Insert(0, Convert.ToByte(retDatas.Count + 1));
            return retDatas.ToArray<byte>();
        }

        private byte GetECScanCode(InputKeyInfo inputKeyInfo)
        {
            // Numpad digits use the digit-row code, plus 128 on key-up. Other keys use their
            // stored scan code, which already carries the key-up bit.
            if (NumPadKeyToDigitalMap.ContainsKey(inputKeyInfo.VKey))
            {
                byte scanCode = NumPadKeyToDigitalMap[inputKeyInfo.VKey];
                if (inputKeyInfo.Type == KeyInfoType.KeyUp)
                {
                    scanCode = (byte)(NumPadKeyToDigitalMap[inputKeyInfo.VKey] + 128);
                }
                return scanCode;
            }
            return (byte)inputKeyInfo.ScanCode;
        }

        /// <summary>
        /// 设置EC - 发送到系统
        /// </summary>
        /// <param name="Items"></param>
        public byte[] SetBytesToEC(ObservableCollection<InputKeyInfo> Items)
        {
            // Millisecond encoding used for the UserInputData and CustomInputData values that
            // GetBytesFromEC reads back, and on Dragons10 also for the raw data. Example: 600 ms
            // becomes FF FF FF FF FF 5A, that is 255 + 255 + 90, and exactly 255 ms becomes FF FF.
            List<byte> retDatas = new List<byte>();
            if (Items == null)
            {
                retDatas.Insert(0, Convert.ToByte(retDatas.Count + 1));
                return retDatas.ToArray<byte>();
            }
            for (int i = 0; i < Items.Count; i++)
            {
                if (ExtensionKeyMap.ContainsKey(Items[i].VKey))
                {
                    retDatas.Add(0xE0);
                }
                switch (Items[i].Type)
                {
                    case KeyInfoType.KeyDown:
                        // A key-up row's ScanCode already includes 0x80, so down and up rows are
                        // both written unchanged.
                        retDatas.Add((byte)Items[i].ScanCode);
                        break;
                    case KeyInfoType.KeyUp:
                        retDatas.Add((byte)Items[i].ScanCode);
                        break;
                    case KeyInfoType.DelayTime:
                        int delayTime = Items[i].DelayTime;
                        while (delayTime - 255 > 0)
                        {
                            retDatas.Add(0xFF);
                            retDatas.Add(0xFF);
                            delayTime -= 255;
                        }
                        retDatas.Add(0xFF);
                        retDatas.Add((byte)delayTime);
                        break;
                    default:
                        break;
                }
            }
            // Same length rule as the 10 ms encoder: the count includes the length byte itself.
            retDatas.Insert(0, Convert.ToByte(retDatas.Count + 1));
            return retDatas.ToArray<byte>();
        }

        /// <summary>
        /// 设置  宏键相关的Key信息
        /// </summary>
        private void SetMacroKeyRegKeys()
        {
            // Seeds an empty assignment value for every key the platform offers: the enum values 1
            // to 6 by name, then the platform's Fn labels. An empty value means unassigned
            // throughout this class.
            for (int i = 1; i < 7; i++)
            {
                var acKey = (EnumMacroKeyMarlins)i;
                ProcRegistryValues(platformInfo.RegProfilePath, acKey.ToString(), false, string.Empty, RegistryValueDataTypes.String);
            }
            switch (platformInfo.Platform)
            {
                case DeviceEnums.DeviceType.Dragons10:
                    foreach (var acKey in _fnDragonMacroKeys.Values)
                    {
                        ProcRegistryValues(platformInfo.RegProfilePath, acKey, false, string.Empty, RegistryValueDataTypes.String);
                    }
                    break;
                default:
                    foreach (var acKey in _fnMarlinMacroKeys.Values)
                    {
                        ProcRegistryValues(platformInfo.RegProfilePath, acKey, false, string.Empty, RegistryValueDataTypes.String);
                    }
                    break;
            }
        }

        private void GetMacrosFromReg()
        {
            // Loads every macro subkey into a row, sorts the rows by stored order, then attaches
            // each profile assignment to the macro it names. Initialize runs it between adding the
            // two holders, so while it runs the list holds "Create new" plus the loaded macros.
            var t = ProcRegistryValues(platformInfo.RegProfilePath, string.Empty);
            // A 0 means the profile key was just created, so the empty assignments are seeded.
            if ((int)t.procRegData == 0)
                SetMacroKeyRegKeys();
            // Called only for its side effect: it creates the macros key when that key is absent.
            ProcRegistryValues(platformInfo.RegMacrosPath, string.Empty);

            var pMacKey = Registry.CurrentUser.OpenSubKey(platformInfo.RegMacrosPath);
            // If the key still cannot be opened, only the "Create new" holder is loaded.
            if (pMacKey == null)
            {
                return;
            }
            // The key is closed right after listing. Each macro is then read through
            // ProcRegistryValues.
            string[] macNames = pMacKey.GetSubKeyNames();
            pMacKey.Dispose();
            var xSz = macNames.Length;
            this.LogInfo("GetMacrosFromReg Get macros " + xSz);
            object regGetVal = null;
            foreach (var name in macNames)
            {
                MacroKeyItem newKeyItem = GetMacrosItem(name);
                // A failure on one macro is logged and that macro is left out; the others still
                // load.
                try
                {
                    var procResultOfRegik_MacKey = ProcRegistryValues(platformInfo.RegMacrosPath, name, true);
                    if (procResultOfRegik_MacKey.procResult)
                    {
                        var dataSource = (Dictionary<string, RegistryValueResult>)procResultOfRegik_MacKey.procRegData;
                        if (dataSource.ContainsKey("order"))
                        {
                            // order is a DWORD. GetRegistryValuesToObject returns int for it, and
                            // null for any other type.
                            regGetVal = GetRegistryValuesToObject(dataSource["order"]);
                            if (regGetVal != null)
                            {
                                newKeyItem.MacroOrder = (int)regGetVal;
                            }
                        }
                        if (dataSource.ContainsKey("Data"))
                        {
                            regGetVal = GetRegistryValuesToObject(dataSource["Data"]);
                            if (regGetVal != null)
                            {
                                // Data and CustomData are the device encodings built when the
                                // macro was saved. They are used as is, not rebuilt from the rows.
                                newKeyItem.MacroKeyRawData = (byte[])regGetVal;
                            }
                        }
                        //自定义数据
                        if (dataSource.ContainsKey("CustomData"))
                        {
                            regGetVal = GetRegistryValuesToObject(dataSource["CustomData"]);
                            if (regGetVal != null)
                            {
                                newKeyItem.MacroKeyCustomRawData = (byte[])regGetVal;
                            }
                        }

                        if (dataSource.ContainsKey("UserInputData"))
                        {
                            regGetVal = GetRegistryValuesToObject(dataSource["UserInputData"]);
                            if (regGetVal != null)
                            {
                                // UserInputData and CustomInputData hold the SetBytesToEC encoding
                                // of the recorded and the custom key rows, and GetBytesFromEC
                                // rebuilds the rows from them.
                                newKeyItem.InputKeysRecordDelay = GetBytesFromEC((byte[])regGetVal);
                            }
                        }
                        if (dataSource.ContainsKey("CustomInputData"))
                        {
                            regGetVal = GetRegistryValuesToObject(dataSource["CustomInputData"]);
                            if (regGetVal != null)
                            {
                                newKeyItem.InputKeysCustomDelay = GetBytesFromEC((byte[])regGetVal);
                            }
                        }

                        if (dataSource.ContainsKey("DelayOption"))
                        {
                            regGetVal = GetRegistryValuesToObject(dataSource["DelayOption"]);
                            if (regGetVal != null)
                            {
                                // DelayOption is stored as a DWORD and cast back to DelayOptions.
                                newKeyItem.KeyDelayOption = (DelayOptions)regGetVal;
                            }
                        }
                        if (dataSource.ContainsKey("FixedDelay"))
                        {
                            regGetVal = GetRegistryValuesToObject(dataSource["FixedDelay"]);
                            if (regGetVal != null)
                            {
                                newKeyItem.KeyFixedDelayTime = (int)regGetVal;
                            }
                        }
                        if (platformInfo.Platform == DeviceEnums.DeviceType.Dragons10)
                        {
                            if (dataSource.ContainsKey("Data_MCU"))
                            {
                                regGetVal = GetRegistryValuesToObject(dataSource["Data_MCU"]);
                                if (regGetVal != null)
                                {
                                    newKeyItem.MacroKeyMCURawData = (byte[])regGetVal;
                                    // The first byte of the MCU data is the macro number written
                                    // by SetBytesToEC_MCU_REG. It is reused as the slot index on
                                    // the next save.
                                    newKeyItem.MacroKeyMCUIndex = newKeyItem.MacroKeyMCURawData[0];
                                }
                            }
                        }

                        // Rows are added in registry subkey order; the sort below reorders them.
                        _macrosItemSource.Add(newKeyItem);                       
                    }
                }
                catch (Exception e)
                {
                    this.LogError("GetMacrosFromReg Exception " + e.Message);
                }
            }
            // Sorts by appending an ordered copy and then dropping the old first half. Example:
            // [CreateNew(0), B(2), A(1)] becomes [CreateNew, B, A, CreateNew, A, B], and removing
            // 3 items from the front leaves [CreateNew, A, B]. OrderBy is stable, so the holder
            // stays first even if another row also has order 0.
            var sortedItems = _macrosItemSource.OrderBy(a => a.MacroOrder);
            _macrosItemSource.AddRange(sortedItems);
            var xx = _macrosItemSource.Count / 2;
            for (int i = 0; i < xx; i++)
            {
                _macrosItemSource.RemoveAt(0);
            }

            // Assignment values are listed in one read and then each is read again on its own. An
            // empty value, or one naming no loaded macro, attaches nothing.
            var procResultOfRegik_MacroKey = ProcRegistryValues(platformInfo.RegProfilePath, string.Empty, true);
            if (procResultOfRegik_MacroKey.procResult)
            {
                //={P1,FN+(F8+L),Fn+P4,FN+(P5+S)}
                var regKeyRegData = (Dictionary<string, RegistryValueResult>)procResultOfRegik_MacroKey.procRegData;
                foreach (string key in regKeyRegData.Keys)
                {
                    var procResultOf1 = ProcRegistryValues(platformInfo.RegProfilePath, key);
                    if (procResultOf1.procResult)
                    {
                        // The value holds a macro name; for example, P1 = "Combo" adds "P1" to the
                        // AssignedMacroKey of the macro named Combo.
                        var regVal = ((RegistryValueResult)procResultOf1.procRegData).DataValue.ToString();
                        var _tmpMacroItem = _macrosItemSource.FirstOrDefault(x => x.MacroName.MenuName.Equals(regVal));
                        if (_tmpMacroItem != null)
                        {
                            _tmpMacroItem.AssignedMacroKey.Add(key);
                        }
                    }
                }  
            }
            this.LogInfo("GetMacrosFromReg Done Macro Cnt. " + _macrosItemSource.Count);
        }

        /// <summary>
        /// Pushes assignments to the device. On Dragons10 only the key dKey is sent over the pipe,
        /// and iKey is not used. Elsewhere the whole buffer is rebuilt from _macrosItemSource in
        /// enum order and sent through two BIOS WMI commands, so the P1 argument those callers pass
        /// is ignored.
        /// </summary>
        private void SetMacrosToSystemInfoService(DeviceEnums.DeviceType _pType, EnumMacroKeyDragons dKey = EnumMacroKeyDragons.P1, MacroKeyItem iKey = null)
        {
            int dataLength = 0;
            int offset = 0;
            if (_pType == DeviceEnums.DeviceType.Dragons10)
            {
                SendPipeCommand(dKey);
                return;
            }

            byte[] macroData;
            MacroKeyItem assignedItem = null;
            foreach (EnumMacroKeyMarlins enumValue in System.Enum.GetValues(typeof(EnumMacroKeyMarlins)))
            {
                // FN is the image label of the modifier, not an assignable key.
                if (enumValue == EnumMacroKeyMarlins.FN)
                {
                    continue;
                }
                // Enum values before FN_P1 are matched by enum name, and the later ones by their
                // label in _fnMarlinMacroKeys.
                if (enumValue < EnumMacroKeyMarlins.FN_P1)
                {
                    assignedItem = _macrosItemSource.FirstOrDefault(x => x.AssignedMacroKey.Contains(enumValue.ToString()));
                }
                else
                {
                    assignedItem = _macrosItemSource.FirstOrDefault(x => x.AssignedMacroKey.Contains(_fnMarlinMacroKeys[enumValue]));
                }
                if (assignedItem != null)
                {
                    // A macro set to custom delay sends its custom-delay encoding, and any other
                    // option sends the recorded data.
                    if (assignedItem.KeyDelayOption == DelayOptions.CustomDelay)
                    {
                        macroData = assignedItem.MacroKeyCustomRawData;
                    }
                    else
                    {
                        macroData = assignedItem.MacroKeyRawData;
                    }
                    if (macroData == null)
                    {
                        // An assigned macro with no data adds no bytes at all, so the slots after
                        // it move up.
                        continue;
                    }
                    dataLength = macroData.Count();
                    // A slot that would reach the end of the buffer stops the fill, and the
                    // remaining slots are not written.
                    if (offset + dataLength >= platformInfo.MacroKeyBufferSize)
                    {
                        break;
                    }
                    for (int j = 0; j < dataLength; j++)
                    {
                        platformInfo.bMacroKeyRawArray[offset + j] = macroData[j];
                    }
                }
                else
                {
                    // An unassigned slot is the single byte 1, the same bytes SetBytesToEC10MsBase
                    // produces for an empty sequence: a length byte that counts only itself.
                    dataLength = 1;
                    platformInfo.bMacroKeyRawArray[offset] = 1;
                }
                offset += dataLength;
            }
            // One more 1 follows the last slot written. Bytes past it keep whatever an earlier
            // push left there.
            platformInfo.bMacroKeyRawArray[offset] = 1;
            PrintByteToString(platformInfo.bMacroKeyRawArray, "Marlins MacroData");
            // The set command carries the whole buffer, followed by a 4-byte notify with first
            // byte 1 sent with command type 23. Both calls block until done, and a failed call
            // returns null, which is ignored here.
            ExcuteBIOSWmiCommandAsync(platformInfo.HPWMICommand, platformInfo.HPWMICMDTypeSet, platformInfo.MacroKeyBufferSize, platformInfo.bMacroKeyRawArray, 0);
            byte[] notifyData = new byte[4];
            notifyData[0] = 1;
            ExcuteBIOSWmiCommandAsync(platformInfo.HPWMICommand, 23, 4, notifyData, 0);
        }

        /// <summary>
        /// Sends one macro key enum through the pipe client that Initialize created. It is async
        /// void, so callers continue at once, and errors are only logged.
        /// </summary>
        private async void SendPipeCommand(EnumMacroKeyDragons dragonKey)
        {
            try
            {
                MessageDragonKB messageForMcu = new MessageDragonKB
                {
                    KBEnum = DragonKBEnum.Macros,
                    KBData = dragonKey
                };

                await pClient.SendMsgAsync(new PerseusRevMsg { SendParameter = messageForMcu }, -1);
            }
            catch (Exception ex)
            {
                this.LogError("Macro Module SendPipeCommand " + ex.Message);
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Only stores the analytics service. Initialize does the real setup and must run before
        /// the view reads any other member.
        /// </summary>
        public MacroModel(IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));
        }
        #endregion

        #region MacroKeys~ImageMacroKeys
        /// <summary>
        /// 设置图片宏键颜色
        /// </summary>
        /// <param name="pKeyID"></param>
        /// <param name="fdColor"></param>
        /// <param name="bkColor"></param>
        /// <param name="borderColor"></param>
        private void SetImageMacroKeyColors(EnumMacroKeyMarlins pKeyID, Brush fdColor = null, Brush bkColor = null, Brush borderColor = null)
        {
            // A null brush restores the matching Def brush, so passing only the key id resets all
            // three colors.
            if (fdColor == null)
            {
                _imgMacroKeys[(int)pKeyID].KeyForeground = _imgMacroKeys[(int)pKeyID].KeyDefForeground;
            }
            else
            {
                _imgMacroKeys[(int)pKeyID].KeyForeground = fdColor;
            }

            if (bkColor == null)
            {
                _imgMacroKeys[(int)pKeyID].KeyBackground = _imgMacroKeys[(int)pKeyID].KeyDefBackground;
            }
            else
            {
                _imgMacroKeys[(int)pKeyID].KeyBackground = bkColor;
            }

            if (borderColor == null)
            {
                _imgMacroKeys[(int)pKeyID].KeyBorderBrush = _imgMacroKeys[(int)pKeyID].KeyDefBorderBrush;
            }
            else
            {
                _imgMacroKeys[(int)pKeyID].KeyBorderBrush = borderColor;
            }
        }

        private void OnAssignmentMouseEnterCommand(MouseEventArgs obj)
        {
            // The hovered row's DockPanel Tag holds its key id, which selects the image key to
            // highlight. In Fn mode the FN image lights up too, and the row's Saved label is
            // hidden.
            SetImageMacroKeyColors((EnumMacroKeyMarlins)((obj.OriginalSource as DockPanel).Tag), Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                Application.Current.Resources["WhiteColor"] as SolidColorBrush, Application.Current.Resources["WhiteColor"] as SolidColorBrush);

            if (!_macroKeyModes.First().MenuChecked)
            {
                SetImageMacroKeyColors(EnumMacroKeyMarlins.FN, Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush, Application.Current.Resources["WhiteColor"] as SolidColorBrush, Application.Current.Resources["WhiteColor"] as SolidColorBrush);
            }
            ((obj.OriginalSource as DockPanel).DataContext as MacroKeyAssignment).MacroSave.MenuVisibility = false;
        }

        private void OnAssignmentMouseLeaveCommand(MouseEventArgs obj)
        {
            // Restores the default colors. OnCbxSelectionChanged sets those defaults to white for
            // assigned keys and grey for unassigned ones.
            SetImageMacroKeyColors((EnumMacroKeyMarlins)((obj.OriginalSource as DockPanel).Tag));
            if (!_macroKeyModes.First().MenuChecked)
            {
                SetImageMacroKeyColors(EnumMacroKeyMarlins.FN);
            }
        }

        private void OnCbxSelectionChanged(SelectionChangedEventArgs e)
        {
            // Handles a row's macro choice, with three outcomes: Unassigned clears the key, Create
            // new opens the editor for a new macro, and any macro assigns the key. Assignment
            // lists and colors change in every case, but registry and device writes are skipped
            // while isMacroKeyModeSwitching is true.
            var g = Guid.NewGuid();
            var trackingId = g.ToString();
            EnumMacroKeyMarlins currKey = (EnumMacroKeyMarlins)((e.OriginalSource as ComboBox).Tag);
            // The Tag holds the key id. Rows are stored from P1 at index 0, hence the - 1.
            MacroKeyDataContent macKey = _keyAssignments[(int)currKey - 1].MacroKey as MacroKeyDataContent;
            // A cleared selection is replaced by the Unassigned holder. Setting SelectedItem
            // raises a new selection change, which carries that holder.
            if (e.AddedItems.Count > 0)
            {
                _tmpSeletcItemSrc = e.AddedItems[0] as MacroKeyItem;
            }
            else
            {
                //清除CBox
                (e.Source as ComboBox).SelectedItem = _macrosItemSource.Last();   //holder
                return;
            }

            // Unassigned is matched by its resource text, so a macro with the same name would be
            // treated as the holder.
            if (_tmpSeletcItemSrc.MacroName.MenuName.Equals(Resources.Text_Unassigned))
            {
                macKey.KeyForeground = Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush;
                macKey.KeyFontStyle = System.Windows.FontStyles.Italic;              
                // The key leaves the previously selected macro's AssignedMacroKey.
                if (e.RemovedItems.Count > 0 && ((e.RemovedItems[0] as MacroKeyItem).AssignedMacroKey.Contains(macKey.KeyName)))
                {
                    (e.RemovedItems[0] as MacroKeyItem).AssignedMacroKey.Remove(macKey.KeyName);
                }

                // Unassigned keys go back to a grey label with no border on the image.
                _imgMacroKeys[(int)currKey].KeyDefBorderBrush = null;
                _imgMacroKeys[(int)currKey].KeyDefForeground = Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush;
                SetImageMacroKeyColors(currKey, null, null, null);
                if (!_macroKeyModes.First().MenuChecked)
                {
                    // In Fn mode the FN image stays lit while any macro still holds an Fn label.
                    var _tmpTag = _macrosItemSource.FirstOrDefault(y => !string.IsNullOrEmpty(y.AssignedMacroKey.FirstOrDefault(x => x.Contains("Fn"))));
                    if (_tmpTag == null)
                    {
                        _imgMacroKeys[0].KeyDefBorderBrush = null;
                        _imgMacroKeys[0].KeyDefForeground = Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush;
                        SetImageMacroKeyColors(EnumMacroKeyMarlins.FN, null, null, null);
                    }
                }

                //UnAssigned
                if (isMacroKeyModeSwitching)
                {
                    return;
                }
                // An empty string marks the key as unassigned in the profile.
                ProcRegistryValues(platformInfo.RegProfilePath, macKey.KeyName, false, string.Empty, RegistryValueDataTypes.String);                     //空串

                switch (platformInfo.Platform)
                {
                    case DeviceEnums.DeviceType.Dragons10:
                        var unassignedDragonKey = GetDragonKeyEnum(macKey.KeyName);
                        // Dragons10 sends just this key, and other platforms rebuild the whole
                        // buffer.
                        SetMacrosToSystemInfoService(platformInfo.Platform, unassignedDragonKey, null);
                        break;
                    default:
                        SetMacrosToSystemInfoService(platformInfo.Platform, EnumMacroKeyDragons.P1, null);
                        break;
                }

                _analyticsService.SetCustomDimension(trackingId,
                19, EnumHPACustomDimScreen.Macros.ToString(), false);

                // The unassign table must contain this row label, for example "Fn+P2".
                _analyticsService.TrackEvent(trackingId,
                    HPAMacroCategory.MacroKeys.ToString(),
                    _hpaUnAssignKeyMapping[macKey.KeyName].ToString(),
                    string.Empty, 0, false);
                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                    $"TrackID={trackingId}, Category=MacrosModule, Action={_hpaUnAssignKeyMapping[macKey.KeyName].ToString()}");
            }
            else if (_tmpSeletcItemSrc.MacroName.MenuName.Equals(Resources.Text_Create_new))
            {
                //defValueTag
                if (e.RemovedItems.Count != 0)
                {
                    // Create new was picked while a real choice existed. _tmpSeletcItemSrc goes
                    // back to that previous item, so Cancel can put it back and Save can take the
                    // key away from it.
                    _tmpSeletcItemSrc = e.RemovedItems[0] as MacroKeyItem;
                    // The editor copy is prepared for a new macro: placeholder name, Create
                    // status, and custom delay re-enabled.
                    EditorPageEditingItem.MacroName = new MacroMenuItem()
                    {
                        MenuName = Resources.Text_Enter_a_Macro_Name,
                        MenuStyle = Application.Current.Resources["sMacroNameEditBoxNew"] as Style,
                        MenuBorderBrush = Application.Current.Resources["TitleBackgroundColor"] as SolidColorBrush,
                    };
                    EditorPageCustomDelyMask.MenuEnabled = true;
                    EditorPageEditingItem.KeyItemStatus = ItemStatus.Create;     //Create New Macro
                    // New macros start with a fixed delay of 200 ms, the unit that recorded delay
                    // rows use.
                    EditorPageEditingItem.KeyFixedDelayTime = 200;

                    // The editor page is shown after the editing item is prepared, so the view
                    // opens on the new-macro state.
                    EditorPageVisible.MenuCommand.Execute(EditorPageVisible.MenuData); //全页面 显示

                    EditorPageErrorMacroMessage.MenuVisibility = false;
                    EditorPageSaveButton.MenuEnabled = false;
                    // The empty key panel asks the user to press Record.
                    EditorPageInputPanelMask.MenuName = Resources.Text_Select_Record_to_start;
                    EditorPageInputPanelMask.MenuVisibility = true;

                    _keyAssignments[(int)currKey - 1].MacroSave.MenuVisibility = false; 

                    #region Analytics
                    _analyticsService.SetCustomDimension(trackingId,
                        19, EnumHPACustomDimScreen.Macros.ToString(), false);

                    _analyticsService.TrackEvent(trackingId,
                        HPAMacroCategory.MacroKeys.ToString(),
                        _hpaCreateKeyMapping[macKey.KeyName].ToString(),
                        string.Empty, 0, false);

                    _analyticsService.TrackView(Guid.NewGuid().ToString(), "/create_macro");
                    VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                        $"TrackID={trackingId}, Category=MacrosModule, Action={_hpaCreateKeyMapping[macKey.KeyName].ToString()}");
                    #endregion
                    // Returning here also skips the registry. The key is assigned only when Save
                    // puts the new macro into this row.
                    return;
                }
            }
            else
            {
                // Assigned keys are shown white and upright, unassigned ones grey and italic.
                macKey.KeyForeground = Application.Current.Resources["WhiteColor"] as SolidColorBrush;
                macKey.KeyFontStyle = System.Windows.FontStyles.Normal;
               
                _imgMacroKeys[(int)currKey].KeyDefBorderBrush = Application.Current.Resources["WhiteColor"] as SolidColorBrush;
                _imgMacroKeys[(int)currKey].KeyDefForeground = Application.Current.Resources["WhiteColor"] as SolidColorBrush;
                SetImageMacroKeyColors(currKey, Application.Current.Resources["WhiteColor"] as SolidColorBrush, null, Application.Current.Resources["WhiteColor"] as SolidColorBrush);
                if (!_macroKeyModes.First().MenuChecked)
                {
                    _imgMacroKeys[0].KeyDefBorderBrush = Application.Current.Resources["WhiteColor"] as SolidColorBrush;
                    _imgMacroKeys[0].KeyDefForeground = Application.Current.Resources["WhiteColor"] as SolidColorBrush;
                    SetImageMacroKeyColors(EnumMacroKeyMarlins.FN, Application.Current.Resources["WhiteColor"] as SolidColorBrush, null, Application.Current.Resources["WhiteColor"] as SolidColorBrush);
                }
                // The key moves from the previous macro to the chosen one, with no duplicate
                // entries.
                if (e.RemovedItems.Count > 0 && ((e.RemovedItems[0] as MacroKeyItem).AssignedMacroKey.Contains(macKey.KeyName)))
                {
                    (e.RemovedItems[0] as MacroKeyItem).AssignedMacroKey.Remove(macKey.KeyName);
                }
                if (!_tmpSeletcItemSrc.AssignedMacroKey.Contains(macKey.KeyName))
                {
                    _tmpSeletcItemSrc.AssignedMacroKey.Add(macKey.KeyName);
                }

                // Same guard as in the Unassigned branch: during programmatic reselection the
                // in-memory move above still happens.
                if (isMacroKeyModeSwitching)
                {
                    return;
                }
                
                // The profile value holds the macro name, which GetMacrosFromReg reads back on the
                // next start.
                ProcRegistryValues(platformInfo.RegProfilePath, macKey.KeyName, false, _tmpSeletcItemSrc.MacroName.MenuName, RegistryValueDataTypes.String);      
                switch (platformInfo.Platform)
                {
                    case DeviceEnums.DeviceType.Dragons10:
                        var _xDKKey = GetDragonKeyEnum(macKey.KeyName);
                        SetMacrosToSystemInfoService(platformInfo.Platform, _xDKKey, _tmpSeletcItemSrc);
                        break;
                    default:
                        SetMacrosToSystemInfoService(platformInfo.Platform, EnumMacroKeyDragons.P1, null);
                        break;
                }

                // Shows the Saved label until the mouse next enters the row.
                _keyAssignments[(int)currKey - 1].MacroSave.MenuVisibility = true;

                _analyticsService.SetCustomDimension(trackingId,
                        19, EnumHPACustomDimScreen.Macros.ToString(), false);

                _analyticsService.TrackEvent(trackingId,
                    HPAMacroCategory.MacroKeys.ToString(),
                    _hpaAssignKeyMapping[macKey.KeyName].ToString(),
                    string.Empty, 0, false);
                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                    $"TrackID={trackingId}, Category=MacrosModule, Action={_hpaAssignKeyMapping[macKey.KeyName].ToString()}");
            }

        }

        private void OnCbxLoaded(RoutedEventArgs obj)
        {
            // Flips isMacroKeyModeSwitching around a programmatic selection so
            // OnCbxSelectionChanged does not write that selection back. The row label is the first
            // TextBlock of the combo box's grandparent DockPanel. The combo shows the macro that
            // holds that label, or else the Unassigned holder.
            isMacroKeyModeSwitching = !isMacroKeyModeSwitching;
            var curCbx = obj.OriginalSource as ComboBox;
            var curKeyName = (curCbx.Parent as DockPanel).Parent as DockPanel;
            TextBlock keyName = curKeyName.Children[0] as TextBlock;
            if (keyName != null && curCbx != null && _macrosItemSource != null)
            {
                //这地方确保已有的选择之前配置的KEY值，默认第一个
                var _tmpMacroItem = _macrosItemSource.FirstOrDefault(x => x.AssignedMacroKey.Contains(keyName.Text));
                if (_tmpMacroItem != null)
                {
                    curCbx.SelectedItem = _tmpMacroItem;
                }
                else
                {
                    curCbx.SelectedItem = _macrosItemSource.Last();
                }
            }

            isMacroKeyModeSwitching = !isMacroKeyModeSwitching;
        }

        private void OnMacroModeKeyClick(string obj)
        {
            // Switches the rows between the P1–P6 labels and the Fn+P1–Fn+P6 labels. A false
            // MenuChecked on the first mode selects the Fn labels. The flag flips keep the
            // reselection done by SetMacroKeyString from writing the registry.
            isMacroKeyModeSwitching = !isMacroKeyModeSwitching;
            List<string> macroKeysString = new List<string>();
            string macroAction = string.Empty;

            #region Analytics
            var g = Guid.NewGuid();
            var trackingId = g.ToString();
            #endregion
            if (!_macroKeyModes.First().MenuChecked)
            {
                // The Fn labels come from _fnDragonMacroKeys on every platform.
                macroKeysString.AddRange(_fnDragonMacroKeys.Values);
                SetMacroKeyString(macroKeysString);
                macroAction = _macroKeyModes.Last().MenuName;
            }
            else
            {
                //删除不匹配的特性
                _imgMacroKeys[0].KeyDefBorderBrush = null;
                // Leaving Fn mode takes the FN image's border away and turns it grey.
                SetImageMacroKeyColors(EnumMacroKeyMarlins.FN, Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush);

                macroKeysString.AddRange(System.Enum.GetNames(typeof(EnumMacroKeyMarlins)));
                // Drops the first enum name. SetMacroKeyString uses only as many of the remaining
                // names as there are rows, so the first six left become the labels.
                macroKeysString.RemoveAt(0);
                SetMacroKeyString(macroKeysString);
                macroAction = _macroKeyModes.First().MenuName;
            }
            #region Analytics
            _analyticsService.SetCustomDimension(trackingId,
                19, EnumHPACustomDimScreen.Macros.ToString(), false);
            _analyticsService.TrackEvent(trackingId,
                HPAMacroCategory.MacroKeys.ToString(),
                HPAMacroAction.Toggle.ToString(),
                macroAction,
                0, false);
            // The flag goes back to its earlier value before the telemetry event is sent.
            isMacroKeyModeSwitching = !isMacroKeyModeSwitching;
            #endregion
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                $"TrackID={trackingId}, Category=MacrosModule, Action={nameof(OnMacroModeKeyClick)}");
        }

        private void SetMacroKeyString(List<string> lstKeyString)
        {
            // Relabels each row from lstKeyString by position and sets its automation id for the
            // mode. It then preselects the macro holding that label, compared case-insensitively,
            // or else the Unassigned holder. lstKeyString needs at least as many entries as there
            // are rows.
            var modeState = _macroKeyModes.First().MenuChecked;
            for (int i = 0; i < _keyAssignments.Count; i++)
            {
                _keyAssignments[i].MacroKey.KeyName = lstKeyString[i];
                if (modeState)
                {
                    _keyAssignments[i].MacroAutoID = $"MacrosPnP{i + 1}Dropdownlist";
                }
                else
                {
                    _keyAssignments[i].MacroAutoID = $"MacrosFnP{i + 1}Dropdownlist";
                }

                var mKeyItem = _macrosItemSource.FirstOrDefault(x=>x.AssignedMacroKey.Any(str=> str.Equals(lstKeyString[i],StringComparison.CurrentCultureIgnoreCase)));
                if (mKeyItem!=null)
                {
                    //Preselect Internal Macros
                    _keyAssignments[i].MacroCbxSelectedItem = mKeyItem;
                }
                else
                {
                    _keyAssignments[i].MacroCbxSelectedItem = _macrosItemSource.Last();   //holder
                }
            }
        }

        private Newtonsoft.Json.Linq.JObject ExcuteBIOSWmiCommandAsync(int cmd, int cmdType, int bufSize, byte[] inData, int outDataLength)
        {
            // Blocks the caller despite its name: the async call runs on a pool thread and Result
            // waits for it, so the await inside does not need the caller's synchronization
            // context. An exception from the call becomes a telemetry event and a null result.
            return Task.Run(async () =>
            {
                try
                {
                    return await OmenHsaClient.ExecuteBiosWmiCommandAsync(cmd, cmdType, bufSize, inData, outDataLength);
                }
                catch (Exception)
                {
                    VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "Failed to execute bios command");
                    return null;
                }
            }).Result;
        }

        /// <summary>
        /// 保存设置宏信息
        /// </summary>
        /// <param name="obj"></param>
        private void OnEditorPageSaveClick(string obj)
        {
            // Saves the editor. It closes unfinished key-downs, ends any single-key edit, checks
            // the name, creates or updates the stored macro, writes its registry values, pushes
            // assignments to the device and sends analytics. A failed check shows a message,
            // pauses recording and returns without saving.
            var g = Guid.NewGuid();
            var trackingId = g.ToString();

            #region 数据处理
            // Every key-down without a key-up gets one, so a saved sequence never leaves a key
            // held.
            CheckInputkeysData(EditorPageEditingItem.InputKeys);
            if (DataGridMask.MenuVisibility)
            {
                // Saving always leaves at least one macro, so the empty-grid mask goes away.
                DataGridMask.MenuVisibility = false;
            }
            //修改单个键
            if (_isEditSingleKey)
            {
                //修改时未更改
                if (singleEditKey != Key.None)
                {
                    // A replacement key went down but was not released, so the pair gets back the
                    // key it held before editing ends.
                    SetInputKeyInfoSingle(EditingDownSingleKey, KeyInfoType.KeyDown, singleOriKey);
                    singleEditKey = Key.None;
                }
                _isEditSingleKey = false;
                EditorPageInputKeyPanelFocus.MenuChecked = _isEditSingleKey;
                // Hover state is cleared here because SetInputKeyMessge(false) below sets both
                // Editing fields to null.
                SetInputKeyInterAction(false, EditingDownSingleKey);
                SetInputKeyInterAction(false, EditingUpSingleKey);             
                SetInputKeyMessge(_isEditSingleKey);
            }
            #endregion

            #region 校验输入数据合法性
            if (string.IsNullOrEmpty(EditorPageEditingItem.MacroName.MenuName))
            {
                // A blank name stops the save. Both failed checks switch the button to Resume, so
                // keys are not captured while the message shows.
                EditorPageErrorMacroMessage.MenuName = Resources.Text_EditorMsg_blank_name;
                EditorPageErrorMacroMessage.MenuVisibility = true;

                #region Analytics
                _analyticsService.SetCustomDimension(trackingId,
                    19, EnumHPACustomDimScreen.Macros.ToString(), false);
                _analyticsService.SetCustomDimension(trackingId,
                    67, EditorPageEditingItem.KeyItemStatus.ToString(), false);
                _analyticsService.TrackEvent(trackingId,
                    HPAMacroCategory.CustomError.ToString(),
                    HPAMacroAction.Displayed.ToString(),
                    "Macro name cannot be blank",
                    0, false);
                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                $"TrackID={trackingId}, Category=MacrosModule, Action={nameof(OnEditorPageSaveClick)}");
                #endregion

                SetEditorPageRecordBtnStatus(RecordStatus.Resume);
                return;
            }
            //生成Reg MacroItem
            if (EditorPageEditingItem.KeyItemStatus==ItemStatus.Create || !EditorPageEditingItem.MacroName.MenuName.Equals(_tmpSeletcItemSrc.MacroName.MenuName))
            {
                // Names must be unique among rows. The check runs for new macros and for renames,
                // not for a save under the same name, and it compares case-sensitively.
                var _tmpErrorName = _macrosItemSource.FirstOrDefault(x => x.MacroName.MenuName.Equals(EditorPageEditingItem.MacroName.MenuName));
                if (_tmpErrorName!=null)
                {
                    EditorPageErrorMacroMessage.MenuName = Resources.Text_EditorMsg_Name_exist + " \"" + EditorPageEditingItem.MacroName.MenuName + "\"";
                    EditorPageErrorMacroMessage.MenuVisibility = true;

                    #region Analytics
                    g = Guid.NewGuid();
                    trackingId = g.ToString();
                    _analyticsService.SetCustomDimension(trackingId,
                        19, EnumHPACustomDimScreen.Macros.ToString(), false);
                    _analyticsService.SetCustomDimension(trackingId,
                        67, EditorPageEditingItem.KeyItemStatus.ToString(), false);
                    _analyticsService.TrackEvent(trackingId,
                        HPAMacroCategory.CustomError.ToString(),
                        HPAMacroAction.Displayed.ToString(),
                        "There is already a macro name",
                        0, false);
                    VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                        $"TrackID={trackingId}, Category=MacrosModule, Action={nameof(OnEditorPageSaveClick)}");
                    #endregion
                    SetEditorPageRecordBtnStatus(RecordStatus.Resume);
                    return;
                }
            }
            #endregion

            #region 设置相关信息并保存
            // Hiding the page first makes CloneMacrokeyItem copy in the save direction: editor
            // keys go into the stored lists and the raw data is encoded again.
            EditorPageVisible.MenuVisibility = false;
            switch (EditorPageEditingItem.KeyItemStatus)
            {
                case ItemStatus.Create:
                    // The new row goes just before the Unassigned holder and takes its index as
                    // order. For example, with [CreateNew, A, B, Unassigned] it lands at index 3
                    // with order 3.
                    MacroKeyItem MacrosItem = GetMacrosItem(string.Empty);
                    CloneMacrokeyItem(EditorPageEditingItem as MacroKeyItem, MacrosItem);
                    MacrosItem.MacroName.MenuStyle = Application.Current.Resources["sMacroNameEditBoxEdit"] as Style;
                    _macrosItemSource.Insert(_macrosItemSource.Count - 1, MacrosItem);

                    MacrosItem.MacroOrder = _macrosItemSource.IndexOf(MacrosItem);

                    // The row still showing Create new gets the new macro. First the key is
                    // removed from the previous selection, which OnCbxSelectionChanged stored in
                    // _tmpSeletcItemSrc.
                    var _tMacAssigment = _keyAssignments.FirstOrDefault(x => x.MacroCbxSelectedItem.MacroName.MenuName.Equals(Resources.Text_Create_new));
                    if (_tMacAssigment!=null)
                    {
                        if (_tmpSeletcItemSrc.AssignedMacroKey.Contains(_tMacAssigment.MacroKey.KeyName))
                        {
                            _tmpSeletcItemSrc.AssignedMacroKey.Remove(_tMacAssigment.MacroKey.KeyName);
                        }
                        _tMacAssigment.MacroCbxSelectedItem = MacrosItem;
                    }
                    break;
                case ItemStatus.Edit:
                    // On a rename, every assigned profile value is pointed at the new name and the
                    // old registry subtree is deleted. The values themselves are written again
                    // under the new name below.
                    if (!EditorPageEditingItem.MacroName.MenuName.Equals(_tmpSeletcItemSrc.MacroName.MenuName))
                    {
                        foreach (var acKey in _tmpSeletcItemSrc.AssignedMacroKey)
                        {
                            ProcRegistryValues(platformInfo.RegProfilePath, acKey, false, EditorPageEditingItem.MacroName.MenuName, RegistryValueDataTypes.String);
                        }

                        //delete key

                        string tmpMsg = "Edit Macro Name";

                        var _tobeDel = Path.Combine(platformInfo.RegMacrosPath, _tmpSeletcItemSrc.MacroName.MenuName);
                        Registry.CurrentUser.DeleteSubKeyTree(_tobeDel);

                        var _da = Registry.CurrentUser.OpenSubKey(_tobeDel);
                        if (_da != null)
                        {
                            tmpMsg += "Cap Reg Delete failed";
                        }
                    }
                    // The stored item takes over the edited name, delay settings, keys and
                    // encodings.
                    CloneMacrokeyItem(EditorPageEditingItem as MacroKeyItem, _tmpSeletcItemSrc);
                    break;
                default:
                    break;
            }

            // The editor UI returns to idle: message hidden, tooltips closed, panel unfocused,
            // Clear shown and Undo hidden.
            EditorPageInputKeyMessage.IsVisible = false;
            EditorPageEditingItem.Dispose();
            SetToolTipToFalse();
            EditorPageInputKeyPanelFocus.MenuChecked = false;
            _isEditSingleKey = false;
            SetInputKeyMessge(_isEditSingleKey);
            SetClearUndoStatus(true);
            //Fill the config reg path
            var currMacroPath = Path.Combine(platformInfo.RegMacrosPath, _tmpSeletcItemSrc.MacroName.MenuName);
            // From here on the writes use _tmpSeletcItemSrc, the stored item, under a subkey named
            // after it. Data and CustomData hold the device encodings built during cloning.
            ProcRegistryValues(currMacroPath, "order", false, _tmpSeletcItemSrc.MacroOrder);
            ProcRegistryValues(currMacroPath, "FixedDelay", false, _tmpSeletcItemSrc.KeyFixedDelayTime);
            ProcRegistryValues(currMacroPath, "DelayOption", false, _tmpSeletcItemSrc.KeyDelayOption);
            ProcRegistryValues(currMacroPath, "Data", false, _tmpSeletcItemSrc.MacroKeyRawData, RegistryValueDataTypes.Binary);
            //自定义数据
            ProcRegistryValues(currMacroPath, "CustomData", false, _tmpSeletcItemSrc.MacroKeyCustomRawData, RegistryValueDataTypes.Binary);

            byte[] convertRecordVals = null;
            byte[] convertCustomVals = null;

            switch (platformInfo.Platform)
            {
                // Dragons10 stores the raw data as it is and encodes the custom list again. A new
                // macro is sent for the first key it holds, so it has to hold at least one by this
                // point.
                case DeviceEnums.DeviceType.Dragons10:
                    convertRecordVals = _tmpSeletcItemSrc.MacroKeyRawData;
                    convertCustomVals = SetBytesToEC(_tmpSeletcItemSrc.InputKeysCustomDelay);
                    if (EditorPageEditingItem.KeyItemStatus==ItemStatus.Create)
                    {
                        EnumMacroKeyDragons fstDKKeyFromIt = GetDragonKeyEnum(_tmpSeletcItemSrc.AssignedMacroKey[0]);
                        SetMacrosToSystemInfoService(platformInfo.Platform, fstDKKeyFromIt, _tmpSeletcItemSrc);
                    }
                    // The MCU data is kept so the next load can recover the slot index from its
                    // first byte.
                    ProcRegistryValues(currMacroPath, "Data_MCU", false, _tmpSeletcItemSrc.MacroKeyMCURawData, RegistryValueDataTypes.Binary);
                    break;
                default:
                    // Other platforms store both key lists in the millisecond encoding that
                    // GetMacrosFromReg decodes.
                    convertRecordVals = SetBytesToEC(_tmpSeletcItemSrc.InputKeysRecordDelay);
                    convertCustomVals = SetBytesToEC(_tmpSeletcItemSrc.InputKeysCustomDelay);
                    break;
            }

            ProcRegistryValues(currMacroPath, "UserInputData", false, convertRecordVals, RegistryValueDataTypes.Binary);

            ProcRegistryValues(currMacroPath, "CustomInputData", false, convertCustomVals, RegistryValueDataTypes.Binary);
            this.LogInfo($"OnEditorPageSaveClick {currMacroPath}");
            // Edited macros are sent again for each key they hold; new macros went through the
            // Create path above instead.
            if (ItemStatus.Edit == EditorPageEditingItem.KeyItemStatus)
            {
                switch (platformInfo.Platform)
                {
                    case DeviceEnums.DeviceType.Dragons10:
                        foreach (var k in _tmpSeletcItemSrc.AssignedMacroKey)
                        {
                            EnumMacroKeyDragons xDSAKey = this.GetDragonKeyEnum(k);
                            SetMacrosToSystemInfoService(platformInfo.Platform, xDSAKey, _tmpSeletcItemSrc);
                        }
                        break;
                    default:
                        SetMacrosToSystemInfoService(platformInfo.Platform, EnumMacroKeyDragons.P1, null);
                        break;
                }
            }
            #endregion

            #region Analytics
            // Analytics: data length, delay option and fixed delay, plus a save action named after
            // the Record button state (Stop, Resume or neither).
            string tmpDelayVal = "NA";
            if (_tmpSeletcItemSrc.KeyDelayOption == DelayOptions.FixedDelay)
            {
                tmpDelayVal = _tmpSeletcItemSrc.KeyFixedDelayTime.ToString();
            }

            int tmpDataLen = 0;
            switch (platformInfo.Platform)
            {
                case DeviceEnums.DeviceType.Dragons10:
                    tmpDataLen = _tmpSeletcItemSrc.MacroKeyMCURawData == null ? 0 : _tmpSeletcItemSrc.MacroKeyMCURawData.Length;
                    break;
                default:
                    tmpDataLen = _tmpSeletcItemSrc.MacroKeyRawData == null ? 0 : _tmpSeletcItemSrc.MacroKeyRawData.Length;
                    break;
            }
            if (_tmpSeletcItemSrc.KeyDelayOption == DelayOptions.CustomDelay)
            {
                // With custom delay, the custom data length replaces the platform length.
                tmpDataLen = _tmpSeletcItemSrc.MacroKeyCustomRawData.Length;
            }
            var paHPAAction = HPAMacroAction.Configure_Save;
            if (EditorPageRecordButton.MenuName.Equals(Resources.Text_Stop))
            {
                paHPAAction = HPAMacroAction.Record_Save;
            }
            if (EditorPageRecordButton.MenuName.Equals(Resources.Text_Resume))
            {
                paHPAAction = HPAMacroAction.Pause_Save;
            }

            g = Guid.NewGuid();
            trackingId = g.ToString();
            _analyticsService.SetCustomMetric(trackingId,
                1, tmpDataLen);
            _analyticsService.SetCustomDimension(trackingId,
                29, _tmpSeletcItemSrc.KeyDelayOption.ToString(), false);
            _analyticsService.SetCustomDimension(trackingId, 
                30, tmpDelayVal, false);
            _analyticsService.SetCustomDimension(trackingId,
                19, EnumHPACustomDimScreen.Macros.ToString(), false);
            _analyticsService.SetCustomDimension(trackingId,
                67, _tmpSeletcItemSrc.KeyItemStatus.ToString(), false);

            _analyticsService.TrackEvent(trackingId,
                HPAMacroCategory.MacroKeys.ToString(),
                paHPAAction.ToString(),
                string.Empty, 0, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", 
                $"TrackID={trackingId}, Category=MacrosModule, Action={paHPAAction.ToString()}");
            #endregion

            g = Guid.NewGuid();
            trackingId = g.ToString();
            _analyticsService.TrackView(trackingId, "/macros");
            // The Record button returns to Record for the next editor session.
            SetEditorPageRecordBtnStatus(RecordStatus.Record);

            // Publishes the macro-save condition on the app rating event.
            OmenPubSubEventBase<AppRatingConditionMetEvent, AppRatingConditionType>.Instance.Publish((AppRatingConditionType)EnumAppRatingCondition.MacroSave);
        }

        private EnumMacroKeyDragons GetDragonKeyEnum(string keyName)
        {
            // Labels containing "Fn" are looked up by value in _fnDragonMacroKeys, so "Fn+P3"
            // gives FN_P3 and an unknown Fn label gives the enum's default value. Other labels are
            // parsed as enum names, so "P2" gives P2 and an unknown name throws ArgumentException.
            EnumMacroKeyDragons dKey;
            if (keyName.Contains("Fn"))
            {
                dKey = this._fnDragonMacroKeys.FirstOrDefault(x => x.Value.Equals(keyName)).Key;
            }
            else
            {
                dKey = (EnumMacroKeyDragons)System.Enum.Parse(typeof(EnumMacroKeyDragons), keyName);
            }

            return dKey;
        }

        private void SetInputKeyEvents(KeyInfoType inKeyType, InputKeyInfo inKey)
        {
            // Connects a row to this model's handlers. Key rows get the delete, hover and click
            // commands, and delay rows get the text-box key filter and focus handler.
            // CloneInputKeys and SetInputKeyData call it on every row they add.
            if (inKeyType != KeyInfoType.DelayTime)
            {
                inKey.KeyDelButton.MenuCommand = new DelegateCommand<string>(OnInputKeyDelBtnClick);
                inKey.CmdOnInputKeyMouseEnter = new DelegateCommand<MouseEventArgs>(OnInputKeyMouseEnter);
                inKey.CmdOnInputKeyMouseLeave = new DelegateCommand<MouseEventArgs>(OnInputKeyMouseLeave);
                inKey.CmdOnInputKeyClick = new DelegateCommand<RoutedEventArgs>(OnInputKeyClick);
            }
            else
            {
                inKey.CmdOnInputKeyTextKeyDown = new DelegateCommand<KeyEventArgs>(OnInputKeyTextKeyDown);
                inKey.CmdOnInputKeyTextGotFocus = new DelegateCommand<RoutedEventArgs>(OnInputKeyTextGotFocus);
            }
        }

        private void OnInputKeyTextGotFocus(RoutedEventArgs obj)
        {
            // Focusing a delay box while recording pauses the recording. OnKeyboardKeyDown records
            // only while the button reads Stop, so digits typed into the box do not become key
            // rows.
            if (EditorPageRecordButton.MenuName.Equals(Resources.Text_Stop))
            {
                SetEditorPageRecordBtnStatus(RecordStatus.Resume);
            }
        }

        private void CloneMacrokeyItem(MacroKeyItem srcItem, MacroKeyItem descItem)
        {
            // Copies between a stored macro and the editor copy, in the direction set by
            // EditorPageVisible.MenuVisibility. When visible, it loads: the source's stored list
            // for its delay option goes into descItem.InputKeys. When hidden, it saves: the
            // source's InputKeys go into the destination's list for that option. Either way, the
            // platform's raw encodings on descItem are then built again.
            descItem.MacroName = (srcItem.MacroName as MacroMenuItem).Clone() as MacroMenuItem;
            var tmpKDelay = srcItem.KeyDelayOption;
            descItem.KeyDelayOption = tmpKDelay;
            descItem.KeyItemStatus = srcItem.KeyItemStatus;
            descItem.KeyFixedDelayTime = srcItem.KeyFixedDelayTime;
            // InputKeys is cleared in both directions, so after a save the stored item's InputKeys
            // is empty.
            descItem.InputKeys.Clear();
            // Only the list for the current delay option is touched; the other stored list keeps
            // its earlier contents.
            if (srcItem.KeyDelayOption == DelayOptions.CustomDelay)
            {
                if (EditorPageVisible.MenuVisibility)
                {
                    CloneInputKeys(srcItem.InputKeysCustomDelay, descItem.InputKeys);
                }
                else
                {
                    // A stored item that has never had this list gets an empty one before the
                    // copy.
                    if (descItem.InputKeysCustomDelay==null)
                    {
                        descItem.InputKeysCustomDelay = new ObservableCollection<InputKeyInfo>();
                    }
                    descItem.InputKeysCustomDelay.Clear();
                    CloneInputKeys(srcItem.InputKeys, descItem.InputKeysCustomDelay);
                }
                
            }
            else
            {
                if (EditorPageVisible.MenuVisibility)
                {
                    CloneInputKeys(srcItem.InputKeysRecordDelay, descItem.InputKeys);
                }
                else
                {
                    if (descItem.InputKeysRecordDelay==null)
                    {
                        descItem.InputKeysRecordDelay = new ObservableCollection<InputKeyInfo>();
                    }
                    descItem.InputKeysRecordDelay.Clear();
                    CloneInputKeys(srcItem.InputKeys, descItem.InputKeysRecordDelay);
                }
            }

            switch (platformInfo.Platform)
            {
                case DeviceEnums.DeviceType.Dragons10:
                    descItem.MacroKeyMCUIndex = srcItem.MacroKeyMCUIndex;
                    // While loading, Dragons10 keeps a millisecond encoding of the editor keys as
                    // raw data.
                    if (EditorPageVisible.MenuVisibility)
                    {
                        descItem.MacroKeyRawData = SetBytesToEC(descItem.InputKeys);
                    }
                    else //Save Page
                    {
                        // On a save with custom delay, MacroKeyCustomRawData is the MCU encoding
                        // of the custom list, while the MCU data is built from the recorded list.
                        if (tmpKDelay == DelayOptions.CustomDelay)
                        {
                            descItem.MacroKeyCustomRawData = SetBytesToEC_MCU_REG(descItem.InputKeysCustomDelay, descItem.MacroKeyMCUIndex);
                            descItem.MacroKeyMCURawData = SetBytesToEC_MCU_REG(descItem.InputKeysRecordDelay, descItem.MacroKeyMCUIndex);
                        }
                        else
                        {
                            // With any other option, the raw data is the millisecond encoding and
                            // the MCU data comes from the same recorded list.
                            descItem.MacroKeyRawData = SetBytesToEC(descItem.InputKeysRecordDelay);
                            descItem.MacroKeyMCURawData = SetBytesToEC_MCU_REG(descItem.InputKeysRecordDelay, descItem.MacroKeyMCUIndex);
                        }
                    }
                    break;
                default:
                    if (EditorPageVisible.MenuVisibility)
                    {
                        // Other platforms encode in 10 ms units for the BIOS buffer. On save, only
                        // the encoding for the chosen option is refreshed.
                        descItem.MacroKeyRawData = SetBytesToEC10MsBase(descItem.InputKeys);
                    }
                    else //Save Page
                    {
                        if (tmpKDelay == DelayOptions.CustomDelay)
                        {
                            descItem.MacroKeyCustomRawData = SetBytesToEC10MsBase(descItem.InputKeysCustomDelay);
                        }
                        else
                        {
                            descItem.MacroKeyRawData = SetBytesToEC10MsBase(descItem.InputKeysRecordDelay);
                        }
                    }
                    break;
            }
        }

        private void OnEditorPageRecordClick(string obj)
        {
            // Toggles recording. From Record or Resume it starts capturing and the button shows
            // Stop. From Stop it closes unfinished key-downs and pauses on Resume, or goes back to
            // Record if nothing was captured. A pending single-key edit is abandoned first.
            _checker.ResetMatchCases();

            var g = Guid.NewGuid();
            var trackingId = g.ToString();

            #region 修改单个键
            if (_isEditSingleKey)
            {
                //修改时未更改
                if (singleEditKey != Key.None)
                {
                    // An edit whose new key is still held gets back the key it held before, as in
                    // the save handler.
                    SetInputKeyInfoSingle(EditingDownSingleKey, KeyInfoType.KeyDown, singleOriKey);
                    singleEditKey = Key.None;
                }
                _isEditSingleKey = false;
                SetInputKeyClick(_isEditSingleKey);
                EditorPageInputKeyPanelFocus.MenuChecked = _isEditSingleKey;
                SetInputKeyInterAction(false, EditingDownSingleKey);
                SetInputKeyInterAction(false, EditingUpSingleKey);
                SetInputKeyMessge(_isEditSingleKey);
            }
            #endregion
            // The key panel's focus flag flips on every click.
            EditorPageInputKeyPanelFocus.MenuChecked = !EditorPageInputKeyPanelFocus.MenuChecked;
            var paHPAAction = HPAMacroAction.Configure_Record;
            //record 状态下表示点下去是要执行安全数据捕捉
            if (EditorPageRecordButton.MenuName.Equals(Resources.Text_Record) || EditorPageRecordButton.MenuName.Equals(Resources.Text_Resume))
            {
                // Clear and Undo are hidden while capturing so the list cannot change underneath
                // the recording.
                BtnClear.MenuVisibility = false;
                BtnUndo.MenuVisibility = false;
                if (EditorPageRecordButton.MenuName.Equals(Resources.Text_Resume))
                {
                    paHPAAction = HPAMacroAction.Pause_Resume;
                }
                if (EditorPageRecordButton.MenuName.Equals(Resources.Text_Record) && EditorPageEditingItem.InputKeys.Count==0)
                {
                    // A first recording on an empty macro prompts the user to start typing.
                    EditorPageInputPanelMask.MenuName = Resources.Text_Start_typing;                     //WaitingBoard
                }
                SetEditorPageRecordBtnStatus(RecordStatus.Stop);
            }
            else
            {
                //点击Stop 状态下表示点下去是要执行完成数据捕捉
                CheckInputkeysData(EditorPageEditingItem.InputKeys);

                // Stopping pauses the recording, so a later click continues it with a zero gap
                // thanks to isResumeClick.
                SetEditorPageRecordBtnStatus(RecordStatus.Resume);
                BtnClear.MenuVisibility = true;
                paHPAAction = HPAMacroAction.Record_Stop;
                // Nothing captured: the button and the prompt go back to their starting state.
                if (EditorPageEditingItem.InputKeys.Count == 0)
                {
                    SetEditorPageRecordBtnStatus(RecordStatus.Record);
                    BtnClear.MenuVisibility = false;
                    EditorPageInputPanelMask.MenuName = Resources.Text_Select_Record_to_start;             //ok
                }
            }

            // Save becomes available once a real name replaces the placeholder text.
            if (!EditorPageSaveButton.MenuEnabled && !EditorPageEditingItem.MacroName.MenuName.Equals(Resources.Text_Enter_a_Macro_Name))
            {
                EditorPageSaveButton.MenuEnabled = true;
            }

            #region 分析埋点
            _analyticsService.SetCustomDimension(trackingId,
                19, EnumHPACustomDimScreen.Macros.ToString(), false);
            _analyticsService.SetCustomDimension(trackingId,
                67, EditorPageEditingItem.KeyItemStatus.ToString(), false);
            _analyticsService.TrackEvent(trackingId,
                HPAMacroCategory.MacroKeys.ToString(),
                paHPAAction.ToString(),
                string.Empty, 0, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                $"TrackID={trackingId}, Category=MacrosModule, Action={paHPAAction.ToString()}");
            #endregion
        }

        private void SetEditorPageRecordBtnStatus(RecordStatus rStatus)
        {
            (EditorPageRecordButton as MacroMenuItem).MenuRecordStatus = rStatus;
            // The cast above needs the record button to be a MacroMenuItem, which GetEditorButtons
            // ensures by building it bindable. isResumeClick is cleared on every change and set
            // only when Stop follows Resume. The record dot is shown only in Stop.
            isResumeClick = false;
            RecordDot.MenuVisibility = false;
            switch (rStatus)
            {
                case RecordStatus.Record:
                    EditorPageRecordButton.MenuName = Resources.Text_Record;
                    EditorPageRecordButton.MenuAutomationId = "MacrosCreatenewRecordButton";
                    break;
                case RecordStatus.Resume:
                    EditorPageRecordButton.MenuName = Resources.Text_Resume;
                    break;
                case RecordStatus.Stop:
                    if (EditorPageRecordButton.MenuName.Equals(Resources.Text_Resume))
                    {
                        isResumeClick = true;
                    }
                    EditorPageRecordButton.MenuName = Resources.Text_Stop;
                    RecordDot.MenuVisibility = true;
                    EditorPageRecordButton.MenuAutomationId = "MacrosCreatenewStopButton";
                    break;
                default:
                    break;
            }
        }

        private void OnEditorPageCancelClick(string obj)
        {
            var g = Guid.NewGuid();
            var trackingId = g.ToString();

            // Discards the editor copy. The flag is flipped around putting the previous macro back
            // into the row that shows Create new, so that change touches neither the registry nor
            // the device.
            isMacroKeyModeSwitching = !isMacroKeyModeSwitching;
            MacroKeyAssignment _tmpCreateNew = _keyAssignments.FirstOrDefault(x => x.MacroCbxSelectedItem.MacroName.MenuName.Equals(Resources.Text_Create_new));
            if (_tmpCreateNew != null)
            {
                _tmpCreateNew.MacroCbxSelectedItem = _tmpSeletcItemSrc;
            }
           
            EditorPageVisible.MenuVisibility = false;
            EditorPageInputKeyMessage.IsVisible = false;
            EditorPageEditingItem.Dispose();
            SetToolTipToFalse();
            EditorPageInputKeyPanelFocus.MenuChecked = false;
            _isEditSingleKey = false;
            SetInputKeyMessge(_isEditSingleKey);
            SetClearUndoStatus(true);
            isMacroKeyModeSwitching = !isMacroKeyModeSwitching;

            #region 分析埋点
            // The analytics action follows the Record button state, as in the save handler.
            var paHPAAction = HPAMacroAction.Configure_Cancel;
            if (EditorPageRecordButton.MenuName.Equals(Resources.Text_Stop))
            {
                paHPAAction = HPAMacroAction.Record_Cancel;
            }
            if (EditorPageRecordButton.MenuName.Equals(Resources.Text_Resume))
            {
                paHPAAction = HPAMacroAction.Pause_Cancel;
            }
            _analyticsService.SetCustomDimension(trackingId,
                19, EnumHPACustomDimScreen.Macros.ToString(), false);
            _analyticsService.SetCustomDimension(trackingId,
                67, EditorPageEditingItem.KeyItemStatus.ToString(), false);
            _analyticsService.TrackEvent(trackingId,
                HPAMacroCategory.MacroKeys.ToString(),
                paHPAAction.ToString(),
                string.Empty, 0, false);
            //重置这个特性
            _analyticsService.TrackView(Guid.NewGuid().ToString(), "/macros");
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                $"TrackID={trackingId}, Category=MacrosModule, Action={paHPAAction.ToString()}");
            #endregion

            // Leaves the button on Record for the next editor session.
            SetEditorPageRecordBtnStatus(RecordStatus.Record);
        }

        private int DateTimeToTimeStamp()
        {
            // Milliseconds since dtInput. The difference between two stamps is a recorded delay;
            // for example, 1730 − 1500 = 230 ms.
            return Convert.ToInt32((DateTime.Now - dtInput).TotalMilliseconds);
        }

        private void OnKeyboardKeyUp(KeyUpEventObject obj)
        {
            // Key events from the window hook count only while recording (the button reads Stop)
            // or during a single-key edit.
            if (!EditorPageRecordButton.MenuName.Equals(Resources.Text_Stop) && !_isEditSingleKey)
            {
                return;
            }

            KeyboardHookEventArgs args = (KeyboardHookEventArgs)obj.Payload.Object;

            if (_isEditSingleKey)
            {
                // During a single-key edit, only the release of the replacement key finishes the
                // edit; other releases are ignored.
                if (singleEditKey != args.Key)
                {
                    return;
                }

                SetInputKeyInfoSingle(EditingUpSingleKey, KeyInfoType.KeyUp, args.Key);
                singleEditKey = Key.None;
                return;
            }

            if (isKeyDownRepeat)
            {
                return;
            }

            if (RecordStatus.Stop == (EditorPageRecordButton as MacroMenuItem).MenuRecordStatus)
            {
                // The release is stamped with the same clock as the press, so the gap between them
                // becomes the delay row.
                SetInputKeyToList(KeyInfoType.KeyUp, args.Key, DateTimeToTimeStamp());
            }
        }

        private void OnKeyboardKeyDown(KeyDownEventObject obj)
        {
            if (!EditorPageRecordButton.MenuName.Equals(Resources.Text_Stop) && !_isEditSingleKey)
            {
                return;
            }
            // The first captured key hides the prompt mask.
            EditorPageInputPanelMask.MenuVisibility = false;
            KeyboardHookEventArgs args = (KeyboardHookEventArgs)obj.Payload.Object;

            if (EditorPageEditingItem.InputKeys.Count>0)
            {
                // Auto-repeat produces repeated key-downs. A key-down that matches the last row's
                // key-down is dropped, so holding A records one A down.
                if (EditorPageEditingItem.InputKeys[EditorPageEditingItem.InputKeys.Count - 1].VKey == args.Key && EditorPageEditingItem.InputKeys[EditorPageEditingItem.InputKeys.Count - 1].Type == KeyInfoType.KeyDown)
                {
                    return;
                }
            }

            // In a single-key edit, the first key pressed becomes the replacement and is written
            // into the down row at once.
            if (_isEditSingleKey && singleEditKey == Key.None)
            {
                singleEditKey = args.Key;
                SetInputKeyInfoSingle(EditingDownSingleKey, KeyInfoType.KeyDown, args.Key);
            }
            else if (RecordStatus.Stop == (EditorPageRecordButton as MacroMenuItem).MenuRecordStatus)
            {
                SetInputKeyToList(KeyInfoType.KeyDown, args.Key, DateTimeToTimeStamp());
            }

            // The key panel prompt appears once a key has been captured.
            if (!EditorPageInputKeyMessage.IsVisible)
            {
                EditorPageInputKeyMessage.IsVisible = !EditorPageInputKeyMessage.IsVisible;
            }
        }

        /// <summary>
        /// 指定键点击
        /// </summary>
        /// <param name="obj"></param>
        private void OnInputKeyClick(RoutedEventArgs obj)
        {
            // Selects a recorded pair for replacement, or deselects it on a second click. Clicks
            // are ignored while recording.
            if (EditorPageRecordButton.MenuName.Equals(Resources.Text_Stop))
            {
                return;
            }

            // A click during an edit whose new key is still held puts back the key the pair had
            // before and ends the edit.
            if (_isEditSingleKey && singleEditKey!=Key.None)
            {
                SetInputKeyInfoSingle(EditingDownSingleKey, KeyInfoType.KeyDown, singleOriKey);
                _isEditSingleKey = !_isEditSingleKey;
                EditorPageInputKeyPanelFocus.MenuChecked = _isEditSingleKey;
                SetInputKeyMessge(_isEditSingleKey);
                singleEditKey = Key.None;
                return;
            }

            var tmpPanel = (obj.OriginalSource as Button).DataContext as InputKeyInfo;
            // The clicked row's partner is looked up so both halves are edited together.
            var tmpPanelRef = FindOppositeKey(tmpPanel);
            switch (tmpPanel.Type)
            {
                case KeyInfoType.KeyDown:
                    // While one pair is selected, clicks on other pairs are ignored. Rows are
                    // compared by the index in their MenuData.
                    if (EditingDownSingleKey!=null && EditingDownSingleKey.KeyDelButton.MenuData!=tmpPanel.KeyDelButton.MenuData)
                    {
                        return;
                    }
                    EditingDownSingleKey = tmpPanel;
                    EditingUpSingleKey = tmpPanelRef;
                    break;
                case KeyInfoType.KeyUp:
                    if (EditingUpSingleKey != null && EditingUpSingleKey.KeyDelButton.MenuData != tmpPanel.KeyDelButton.MenuData)
                    {
                        return;
                    }
                    EditingUpSingleKey = tmpPanel;
                    EditingDownSingleKey = tmpPanelRef;
                    break;
                default:
                    break;
            }
            _isEditSingleKey = !_isEditSingleKey;
            EditorPageInputKeyPanelFocus.MenuChecked = _isEditSingleKey;

            // The key of the down row is kept so an abandoned edit can restore it.
            singleOriKey = EditingDownSingleKey.VKey;
            SetInputKeyClick(_isEditSingleKey);
            if (!_isEditSingleKey)
            {
                singleOriKey = Key.None;
            }

            SetInputKeyMessge(_isEditSingleKey);
            // Any selection enables Save, even if no key is replaced afterwards.
            EditorPageSaveButton.MenuEnabled = true;
        }

        private void SetInputKeyClick(bool isEdit)
        {
            // Highlights the selected pair black on white with plain arrows. With isEdit false it
            // restores their default colors instead. Both Editing fields must be set.
            EditingDownSingleKey.KeyForeground = Application.Current.Resources["BlackColor"] as SolidColorBrush;
            EditingDownSingleKey.KeyBackground = Application.Current.Resources["WhiteColor"] as SolidColorBrush;

            EditingUpSingleKey.KeyForeground = Application.Current.Resources["BlackColor"] as SolidColorBrush;
            EditingUpSingleKey.KeyBackground = Application.Current.Resources["WhiteColor"] as SolidColorBrush;

            EditingDownSingleKey.ImgKeyUpDown.MenuImage = "/IXVEVO.Omen.MacrosModule;component/Assets/down-arrow.png";
            EditingUpSingleKey.ImgKeyUpDown.MenuImage = "/IXVEVO.Omen.MacrosModule;component/Assets/up-arrow.png";
            if (!isEdit)
            {
                EditingDownSingleKey.KeyForeground = EditingDownSingleKey.KeyDefForeground;
                EditingDownSingleKey.KeyBackground = EditingDownSingleKey.KeyDefBackground;

                EditingUpSingleKey.KeyForeground = EditingUpSingleKey.KeyDefForeground;
                EditingUpSingleKey.KeyBackground = EditingUpSingleKey.KeyDefBackground;
            }
        }

        private void SetInputKeyMessge(bool isEditing)
        {
            // Shows the prompt for the current mode. Leaving edit mode also clears both Editing
            // fields.
            if (isEditing)
            {
                EditorPageInputKeyMessage.KeyName = Resources.Text_EditorMsg_Input_new_key;
                EditorPageInputKeyMessage.KeyForeground = Application.Current.Resources["brushSave"] as SolidColorBrush;
            }
            else
            {
                EditorPageInputKeyMessage.KeyName = Resources.Text_EditorMsg_Click_Key;
                EditorPageInputKeyMessage.KeyForeground = Application.Current.Resources["WarmGreyColor"] as SolidColorBrush;
                EditingDownSingleKey = null;
                EditingUpSingleKey = null;
            }
        }

        private void SetInputKeyInfoSingle(InputKeyInfo iKey, KeyInfoType kType, Key _key)
        {
            // Replaces a row's key and works out its scan code with map type 0, without the
            // ExtensionKeyMap lookup that SetInputKeyInfo performs.
            iKey.VKey = _key;
            iKey.KeyName = _key.ToString();
            if (OEMKeyNameMap.ContainsKey(_key))
            {
                iKey.KeyName = OEMKeyNameMap[_key];
            }
            int keyval = KeyInterop.VirtualKeyFromKey(_key);

            iKey.ScanCode = MapVirtualKey((uint)keyval, 0);

            // Writing the key-up row ends the edit: it adds the 0x80 bit, flips _isEditSingleKey
            // back, and resets the highlight and prompt. The flip assumes edit mode is on at that
            // point.
            if (kType == KeyInfoType.KeyUp)
            {
                iKey.ScanCode += 0x80;
                _isEditSingleKey = !_isEditSingleKey;
                EditorPageInputKeyPanelFocus.MenuChecked = _isEditSingleKey;
                SetInputKeyClick(_isEditSingleKey);
                SetInputKeyInterAction(false, iKey);
                SetInputKeyMessge(_isEditSingleKey);
            }
        }

        private void OnInputKeyMouseLeave(MouseEventArgs obj)
        {
            // Hover effects are suspended while a pair is being edited so the edit highlight
            // stays.
            var tmpPanel = (obj.OriginalSource as Grid).DataContext as InputKeyInfo;
            if (tmpPanel != null)
            {
                if (_isEditSingleKey)
                {
                    return;
                }
                SetInputKeyInterAction(false, tmpPanel);
            }
        }

        private void OnInputKeyMouseEnter(MouseEventArgs obj)
        {
            // Hovering a key row highlights it together with its partner and shows both delete
            // buttons.
            var tmpPanel = (obj.OriginalSource as Grid).DataContext as InputKeyInfo;
            if (tmpPanel != null)
            {
                if (_isEditSingleKey)
                {
                    return;
                }
                SetInputKeyInterAction(true, tmpPanel);
            }
        }

        private void OnInputKeyTextKeyDown(KeyEventArgs obj)
        {
            // Lets only digits, Backspace and Delete into a delay box. Any other key is marked
            // handled and never reaches the box. An accepted key enables Save and switches the
            // editor to custom delay.
            if ((obj.Key >= Key.D0 && obj.Key <= Key.D9) || (obj.Key >= Key.NumPad0 && obj.Key <= Key.NumPad9) || obj.Key == Key.Back || obj.Key == Key.Delete)
            {
                if (!EditorPageSaveButton.MenuEnabled)
                {
                    EditorPageSaveButton.MenuEnabled = true;
                }

                if (EditorPageEditingItem.KeyDelayOption != DelayOptions.CustomDelay)
                {
                    EditorPageEditingItem.KeyDelayOption = DelayOptions.CustomDelay;
                    EditorPageCustomDelyMask.MenuEnabled = false;
                }
            }            
            else
            {
                obj.Handled = true;
            }
        }

        private void OnDelayOptionsChecked(RoutedEventArgs obj)
        {
            // Applies the chosen delay option to the editor's key list, and does nothing while the
            // editor page is hidden.
            if (!EditorPageVisible.MenuVisibility)
            {
                return;
            }
            // Save becomes available only when keys are shown and a real name is set.
            if (!EditorPageSaveButton.MenuEnabled && !EditorPageInputPanelMask.MenuVisibility && !EditorPageEditingItem.MacroName.MenuName.Equals(Resources.Text_Enter_a_Macro_Name))
            {
                EditorPageSaveButton.MenuEnabled = true;
            }
            switch (EditorPageEditingItem.KeyDelayOption)
            {
                case DelayOptions.RecordedDelay:
                    // When editing, the recorded and custom options reload the stored list for
                    // that option and replace the current edits. A new macro keeps its keys.
                    if (EditorPageEditingItem.KeyItemStatus == ItemStatus.Edit && _tmpSeletcItemSrc.InputKeysRecordDelay!=null && _tmpSeletcItemSrc.InputKeysRecordDelay.Count>0)
                    {
                        EditorPageEditingItem.InputKeys.Clear();
                        CloneInputKeys(_tmpSeletcItemSrc.InputKeysRecordDelay, EditorPageEditingItem.InputKeys);
                    }                    
                    break;
                case DelayOptions.CustomDelay:
                    if (EditorPageEditingItem.KeyItemStatus == ItemStatus.Edit && _tmpSeletcItemSrc.InputKeysCustomDelay != null && _tmpSeletcItemSrc.InputKeysCustomDelay.Count > 0)
                    {
                        EditorPageEditingItem.InputKeys.Clear();
                        CloneInputKeys(_tmpSeletcItemSrc.InputKeysCustomDelay, EditorPageEditingItem.InputKeys);
                    }
                    break;
                case DelayOptions.FixedDelay:
                    // Fixed delay sets every delay row to KeyFixedDelayTime, for example 200, and
                    // no delay sets them to 0. The rows are changed in place so the grid updates.
                    var renderInputKeysFixedDelay = EditorPageEditingItem.InputKeys.Where(x => x.Type == KeyInfoType.DelayTime);
                    //needed grid input key update
                    foreach (var nKey in renderInputKeysFixedDelay)
                    {
                        nKey.DelayTime = EditorPageEditingItem.KeyFixedDelayTime;
                    }
                    break;
                case DelayOptions.NoDelay:
                    var renderInputKeysNoDelay= EditorPageEditingItem.InputKeys.Where(x => x.Type == KeyInfoType.DelayTime);
                    //needed grid input key update
                    foreach (var nKey in renderInputKeysNoDelay)
                    {
                        nKey.DelayTime = 0;
                    }
                    break;
                default:
                    break;
            }

            #region Analytics
            // Analytics: the action follows the Record button state, and the event value is the
            // fixed delay, or 0 for other options.
            var g = Guid.NewGuid();
            var trackingId = g.ToString();
            var paHPAAction = HPAMacroAction.Configure_ChooseDelayOptions;
            if (EditorPageRecordButton.MenuName.Equals(Resources.Text_Stop))
            {
                paHPAAction = HPAMacroAction.Record_ChooseDelayOptions;
            }
            if (EditorPageRecordButton.MenuName.Equals(Resources.Text_Resume))
            {
                paHPAAction = HPAMacroAction.Pause_ChooseDelayOptions;
            }

            
            string tmpDelayVal = "NA";
            int tmpDelayValInt = 0;
            if (EditorPageEditingItem.KeyDelayOption == DelayOptions.FixedDelay)
            {
                tmpDelayVal = EditorPageEditingItem.KeyFixedDelayTime.ToString();
                tmpDelayValInt = EditorPageEditingItem.KeyFixedDelayTime;
            }
            _analyticsService.SetCustomDimension(trackingId,
                30, tmpDelayVal, false);
            _analyticsService.SetCustomDimension(trackingId,
                19, EnumHPACustomDimScreen.Macros.ToString(), false);
            _analyticsService.SetCustomDimension(trackingId,
                67, EditorPageEditingItem.KeyItemStatus.ToString(), false);
            _analyticsService.TrackEvent(trackingId,
                HPAMacroCategory.MacroKeys.ToString(),
                paHPAAction.ToString(),
                EditorPageEditingItem.KeyDelayOption.ToString(),
                tmpDelayValInt, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                $"TrackID={trackingId}, Category=MacrosModule, Action={paHPAAction.ToString()}");
            #endregion
        }

        #region Enhencement for Intel Speed -Alienware, Streamlined
        private void SetInputKeyToList(KeyInfoType kType, Key _key, int _timeStamp)
        {
            #region 预检查字节数据长度
            // Appends one recorded event: a delay row (except before the first row), then the key
            // row, so key rows sit at even indexes. On non-Dragons10 platforms, new events are
            // refused once the 10 ms encoding of the current list reaches 155 bytes.
            if (platformInfo.Platform != DeviceEnums.DeviceType.Dragons10)
            {
                var tmpDataBytes = SetBytesToEC10MsBase(EditorPageEditingItem.InputKeys);
                if (tmpDataBytes.Length >= 155)
                {
                    this.LogInfo($"Macro {kType} Over Length {tmpDataBytes.Length}");
                    return;
                }
            }
            #endregion
            
            SetInputKeyInfo(kType,_key, _timeStamp);
            if (EditorPageEditingItem.InputKeys.Count > 0)
            {
                int prevKeyTimeStamp = 0;
                switch (EditorPageEditingItem.KeyDelayOption)
                {
                    case DelayOptions.RecordedDelay:
                    case DelayOptions.CustomDelay:
                        if (!isResumeClick)
                        {
                            // Each key row keeps its timestamp in DelayTime, so the recorded delay
                            // is the gap to the previous key; for example, 1730 − 1500 = 230.
                            prevKeyTimeStamp = _timeStamp - EditorPageEditingItem.InputKeys[EditorPageEditingItem.InputKeys.Count - 1].DelayTime;
                        }
                        else
                        {
                            // Right after Resume the gap would include the pause, so it is
                            // recorded as 0.
                            prevKeyTimeStamp = 0;
                            isResumeClick = false;
                        }
                        break;
                    case DelayOptions.FixedDelay:
                        // The fixed and no-delay options ignore the timestamps.
                        prevKeyTimeStamp = EditorPageEditingItem.KeyFixedDelayTime;
                        break;
                    case DelayOptions.NoDelay:
                        prevKeyTimeStamp = 0;
                        break;
                    default:
                        break;
                }
                // The delay goes in at the current end, and the key row follows it.
                SetInputKeyData(EditorPageEditingItem.InputKeys, KeyInfoType.DelayTime, _key, prevKeyTimeStamp, EditorPageEditingItem.InputKeys.Count);                         //Delay
            }
            SetInputKeyData(EditorPageEditingItem.InputKeys, kType, _key, _timeStamp, EditorPageEditingItem.InputKeys.Count);

            if (kType == KeyInfoType.KeyDown && _key == Key.L)
            {    
                // Win+L is handled only while LWin is still held. Windows locks the session on
                // Win+L, so pending key-downs are closed and recording pauses right away.
                if (EditorPageEditingItem.InputKeys.FirstOrDefault(x => (!x.IsKeyDownUpFinished) && x.VKey == Key.LWin) == null)
                {
                    return;
                }
                CheckInputkeysData(EditorPageEditingItem.InputKeys);
                SetEditorPageRecordBtnStatus(RecordStatus.Resume);
                SetClearUndoStatus(true);
                this.LogInfo("Macro SetInputKeyToList Get Win + L");
            }          
            // A match from the special-key checker closes pending key-downs and stops recording
            // through the normal Stop click path.
            if (_checker.CheckInputSpecialKeys(_key, (int)kType))
            {
                CheckInputkeysData(EditorPageEditingItem.InputKeys);
                this.OnEditorPageRecordClick(RecordStatus.Stop.ToString());
            }
        }

        /// <summary>
        /// 补充未完成 Up Down
        /// </summary>
        private void CheckInputkeysData(ObservableCollection<InputKeyInfo> inputKeys)
        {
            // Closes every key-down without a key-up by appending a zero delay and the key-up, in
            // the order the key-downs were pressed, then renumbers the key rows. Example: [A down,
            // 120, B down] becomes [A down, 120, B down, 0, A up, 0, B up].
            var unFinishedKeyInfo = inputKeys.Where(x => (!x.IsKeyDownUpFinished) && x.Type == KeyInfoType.KeyDown).ToList();
            //修正（只支持simple，修正已经存在的）Win + L-死锁问题
            if (unFinishedKeyInfo.Count==0)
            {
                return;
            }
            var _tmpFinalDown = unFinishedKeyInfo.Last();
            var _tmpStartWin = unFinishedKeyInfo.FirstOrDefault(x => x.VKey == Key.LWin);
            // When the last pending key-down is L and LWin is also pending, L is released first
            // and then LWin, before any other pending keys.
            if (_tmpFinalDown.VKey == Key.L && _tmpStartWin !=null)
            {
                unFinishedKeyInfo.Remove(_tmpFinalDown);
                unFinishedKeyInfo.Remove(_tmpStartWin);

                SetInputKeyData(inputKeys, KeyInfoType.DelayTime, _tmpFinalDown.VKey, 0, inputKeys.Count);                             //Delay
                SetInputKeyData(inputKeys, KeyInfoType.KeyUp, _tmpFinalDown.VKey, _tmpFinalDown.Timestamp, inputKeys.Count);           //Up

                SetInputKeyData(inputKeys, KeyInfoType.DelayTime, _tmpStartWin.VKey, 0, inputKeys.Count);                              //Delay
                SetInputKeyData(inputKeys, KeyInfoType.KeyUp, _tmpStartWin.VKey, _tmpStartWin.Timestamp, inputKeys.Count);            //Up
            }
            foreach (var fInputKey in unFinishedKeyInfo)
            {
                SetInputKeyData(inputKeys, KeyInfoType.DelayTime, fInputKey.VKey, 0, inputKeys.Count);                                 //Delay
                SetInputKeyData(inputKeys, KeyInfoType.KeyUp, fInputKey.VKey, 0, inputKeys.Count);                                     //Up
            }
            // Key rows sit at even indexes, so every second row gets its index as the delete
            // button's MenuData.
            for (int i = 0; i < inputKeys.Count; i += 2)
            {
                inputKeys[i].KeyDelButton.MenuData = i.ToString();
            }
        }

        private void SetInputKeyData(ObservableCollection<InputKeyInfo> inputKeys,KeyInfoType kType, Key key, int timeStamp, int keyIndex=0)
        {
            // Creates either a delay row, where timeStamp is the delay, or a key row, where
            // timeStamp is stored as its DelayTime. It inserts the row at keyIndex, or appends it
            // when keyIndex is at or past the end. A key-up marks itself and the latest matching
            // key-down as finished, which CheckInputkeysData relies on.
            InputKeyInfo inputKey =null;

            if (kType == KeyInfoType.DelayTime)
            {
                inputKey = new InputKeyInfo();
                inputKey.Type = kType;
                inputKey.DelayTime = timeStamp;
            }
            else
            {
                inputKey = SetInputKeyInfo(kType, key, timeStamp);
                inputKey.KeyDelButton.MenuData = keyIndex.ToString();
            }
            if (inputKey == null)
            {
                return;
            }            
            SetInputKeyEvents(kType, inputKey);
            if (kType == KeyInfoType.KeyUp)
            {
                // Matching is by VKey, and the latest key-down wins, so a key pressed twice pairs
                // each release with the nearest press before it.
                var _foundDown = inputKeys.LastOrDefault(x => x.Type == KeyInfoType.KeyDown && x.VKey == key);
                if (_foundDown!=null)
                {
                    _foundDown.IsKeyDownUpFinished = true;
                    inputKey.IsKeyDownUpFinished = true;
                }
            }
            if (keyIndex >= inputKeys.Count)
            {
                inputKeys.Add(inputKey);
            }
            else
            {
                inputKeys.Insert(keyIndex, inputKey);
            }
            
        }

        private InputKeyInfo SetInputKeyInfo(KeyInfoType kType, Key _key, int _timeStamp)
        {
            // Builds a key row with its label, scan code, colors, delete button and arrow image.
            // Extended keys take their scan code from ExtensionKeyMap, and other keys use
            // MapVirtualKey type 0. A key-up adds 0x80; for example, A down is 0x1E and A up is
            // 0x9E.
            string kImg = "/IXVEVO.Omen.MacrosModule;component/Assets/up-arrow.png";
            Style kStyle = Application.Current.Resources["ImgUpStyle"] as Style;

            InputKeyInfo newKey = new InputKeyInfo();
            newKey.Type = kType;
            newKey.DelayTime = _timeStamp;
            newKey.VKey = _key;

            newKey.KeyName = _key.ToString();
            if (OEMKeyNameMap.ContainsKey(_key))
            {
                newKey.KeyName = OEMKeyNameMap[_key];
            }

            int keyval = -1;
            if (ExtensionKeyMap.ContainsKey(_key))
            {
                newKey.ScanCode = ExtensionKeyMap[_key];
            }
            else
            {
                keyval = KeyInterop.VirtualKeyFromKey(_key);
                newKey.ScanCode = MapVirtualKey((uint)keyval, 0);
            }

            if (kType == KeyInfoType.KeyUp)
            {
                newKey.ScanCode += 0x80;
            }
            newKey.KeyForeground = Application.Current.Resources["DefaultBackgroundColor"] as SolidColorBrush;
            newKey.KeyDefForeground = Application.Current.Resources["DefaultBackgroundColor"] as SolidColorBrush;
            newKey.KeyBackground = Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush;
            newKey.KeyDefBackground = Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush;

            // The delete button starts hidden and gets its MenuData index from SetInputKeyData.
            newKey.KeyDelButton = GetIMenuItem(true, string.Empty, Application.Current.Resources["sDelBtn"] as Style, true, false, true, string.Empty, "/IXVEVO.Omen.MacrosModule;component/Assets/delete-icon.png");

            if (newKey.Type == KeyInfoType.KeyDown)
            {
                kImg = "/IXVEVO.Omen.MacrosModule;component/Assets/down-arrow.png";
                kStyle = Application.Current.Resources["ImgDownStyle"] as Style;
            }
            newKey.ImgKeyUpDown = GetIMenuItem(true, string.Empty, kStyle, true, true, true, string.Empty, kImg);
            newKey.ImgDefaultPath = kImg;
            return newKey;
        }


        InputKeyInfo FindOppositeKey(InputKeyInfo srcKey)
        {
            // Finds the partner of a key row by label, stepping two rows at a time from the row
            // itself: forward for a key-down, backward for a key-up. It returns null when there is
            // no partner, for example for a key-down recorded without its key-up.
            var curIndex = EditorPageEditingItem.InputKeys.IndexOf(srcKey);
            KeyInfoType kType = KeyInfoType.KeyDown;
            InputKeyInfo oppositeKey = null;
            switch (srcKey.Type)
            {
                case KeyInfoType.KeyDown:
                    kType = KeyInfoType.KeyUp;
                    for (int i = curIndex; i < EditorPageEditingItem.InputKeys.Count; i += 2)
                    {
                        if (EditorPageEditingItem.InputKeys[i].KeyName.Equals(srcKey.KeyName) && EditorPageEditingItem.InputKeys[i].Type == kType)
                        {
                            oppositeKey = EditorPageEditingItem.InputKeys[i];
                            break;
                        }
                    }
                    break;
                case KeyInfoType.KeyUp:
                    for (int i = curIndex; i >= 0; i -= 2)
                    {
                        if (EditorPageEditingItem.InputKeys[i].KeyName.Equals(srcKey.KeyName) && EditorPageEditingItem.InputKeys[i].Type == kType)
                        {
                            oppositeKey = EditorPageEditingItem.InputKeys[i];
                            break;
                        }
                    }
                    break;
                default:
                    break;
            }

            return oppositeKey;
        }

        private void SetInputKeyInterAction(bool isMouseEnter, InputKeyInfo inKey)
        {
            // Applies hover styling to a pair, or with isMouseEnter false restores the default
            // foreground and arrows. Both rows change together, and nothing happens if the row has
            // no partner.
            Brush tmpFd = Application.Current.Resources["WhiteColor"] as SolidColorBrush;
            var thatOpposite = FindOppositeKey(inKey);
            string downArrowFile = "/IXVEVO.Omen.MacrosModule;component/Assets/down-arrow-hover.png";
            string upArrowFile = "/IXVEVO.Omen.MacrosModule;component/Assets/up-arrow-hover.png";
            // For a key-up row the two hover images are swapped, so each row still shows the arrow
            // for its own type.
            if (inKey.Type == KeyInfoType.KeyUp)
            {
                downArrowFile = "/IXVEVO.Omen.MacrosModule;component/Assets/up-arrow-hover.png";
                upArrowFile = "/IXVEVO.Omen.MacrosModule;component/Assets/down-arrow-hover.png";
            }
            if (thatOpposite!=null)
            {
                if (!isMouseEnter)
                {
                    tmpFd = thatOpposite.KeyDefForeground;
                    downArrowFile = inKey.ImgDefaultPath;
                    upArrowFile = thatOpposite.ImgDefaultPath;
                }
                inKey.KeyForeground = tmpFd;
                inKey.KeyDelButton.MenuVisibility = isMouseEnter;
                inKey.ImgKeyUpDown.MenuImage = downArrowFile;
               

                thatOpposite.KeyForeground = tmpFd;
                thatOpposite.KeyDelButton.MenuVisibility = isMouseEnter;
                thatOpposite.ImgKeyUpDown.MenuImage = upArrowFile;
            }
        }

        private void OnInputKeyDelBtnClick(string obj)
        {
            // Deletes a key pair and the delay rows next to it. obj is the clicked row's index
            // taken from MenuData. The indexes are arranged so that deletedIndex is the key-down
            // and sourceIndex the key-up. The removed delays are added to a delay that stays, so
            // timing across the gap is kept, and the list is then renumbered.
            int sizeOfInputKeys = EditorPageEditingItem.InputKeys.Count;
            int deletedIndex = int.Parse(obj);
            int sourceIndex = -1;
            InputKeyInfo prevDelay = null;
            InputKeyInfo nextDelay = null;
            InputKeyInfo keptDelay = null;
            InputKeyInfo targetKey = null;
            InputKeyInfo sorceKey = EditorPageEditingItem.InputKeys[deletedIndex];
            switch (sorceKey.Type)
            {
                case KeyInfoType.KeyDown:
                    for (int i = deletedIndex; i < EditorPageEditingItem.InputKeys.Count; i += 2)
                    {
                        if (sorceKey.KeyName.Equals(EditorPageEditingItem.InputKeys[i].KeyName) && EditorPageEditingItem.InputKeys[i].Type == KeyInfoType.KeyUp)
                        {
                            sourceIndex = i;
                            break;
                        }
                    }
                    break;
                case KeyInfoType.KeyUp:
                    for (int i = deletedIndex; i >= 0; i -= 2)
                    {
                        if (sorceKey.KeyName.Equals(EditorPageEditingItem.InputKeys[i].KeyName) && EditorPageEditingItem.InputKeys[i].Type == KeyInfoType.KeyDown)
                        {
                            sourceIndex = i;
                            break;
                        }
                    }
                    // A click on the key-up swaps the two indexes so the code below can treat both
                    // cases the same.
                    int tmp = deletedIndex;
                    deletedIndex = sourceIndex;
                    sourceIndex = tmp;
                    break;
                default:
                    break;
            }

            sorceKey = EditorPageEditingItem.InputKeys[deletedIndex];
            targetKey = EditorPageEditingItem.InputKeys[sourceIndex];

            // prevDelay is the delay before the key-down, or the one after it when the key-down is
            // first. nextDelay is the delay after the key-up, or the one before it when the key-up
            // is last.
            if (deletedIndex == 0)
            {
                prevDelay = EditorPageEditingItem.InputKeys[deletedIndex + 1];
            }
            else
            {
                prevDelay = EditorPageEditingItem.InputKeys[deletedIndex - 1];
                keptDelay = EditorPageEditingItem.InputKeys[deletedIndex + 1];
            }
            if (sourceIndex == sizeOfInputKeys - 1)
            {
                nextDelay = EditorPageEditingItem.InputKeys[sourceIndex - 1];
            }
            else
            {
                nextDelay = EditorPageEditingItem.InputKeys[sourceIndex + 1];
                keptDelay = EditorPageEditingItem.InputKeys[sourceIndex - 1];
            }
            // When the down row is first, only nextDelay is added; the delay after the first row
            // is removed with no replacement.
            if (deletedIndex == 0 && sourceIndex < sizeOfInputKeys - 1)
            {
                keptDelay.DelayTime += nextDelay == null ? 0 : nextDelay.DelayTime;
            }
            if (deletedIndex > 0 && sourceIndex == sizeOfInputKeys - 1)
            {
                keptDelay.DelayTime += prevDelay == null ? 0 : prevDelay.DelayTime;
            }
            // Example: in [X down, 5, A down, 10, A up, 15, X up], deleting A keeps the 10 row,
            // which becomes 5 + 10 + 15 = 30, giving [X down, 30, X up].
            if (deletedIndex > 0 && sourceIndex < sizeOfInputKeys - 1)
            {
                keptDelay.DelayTime += prevDelay == null ? 0 : prevDelay.DelayTime;
                keptDelay.DelayTime += nextDelay == null ? 0 : nextDelay.DelayTime;
            }

            // Rows are removed by reference, so a row picked twice is removed once. That happens
            // in [A down, 10, A up], where prevDelay and nextDelay are the same row and the list
            // ends up empty.
            EditorPageEditingItem.InputKeys.Remove(sorceKey);
            EditorPageEditingItem.InputKeys.Remove(targetKey);
            EditorPageEditingItem.InputKeys.Remove(prevDelay);
            EditorPageEditingItem.InputKeys.Remove(nextDelay);
            for (int i = 0; i < EditorPageEditingItem.InputKeys.Count; i += 2)
            {
                EditorPageEditingItem.InputKeys[i].KeyDelButton.MenuData = i.ToString();
            }

            // A deletion ends any single-key edit, since its rows may be gone.
            if (_isEditSingleKey)
            {
                _isEditSingleKey = false;
                EditorPageInputKeyPanelFocus.MenuChecked = _isEditSingleKey;
                SetInputKeyMessge(_isEditSingleKey);
            }
            
            EditorPageSaveButton.MenuEnabled = true;
        }
        #endregion

        private IMenuItem GetInfoButtonOrTip(InfomationMode infoMode, string _menuName)
        {
            // Builds either an info button labelled "i" or a hidden tooltip with a close command.
            // MenuData holds _menuName, the string that OnInfoButtonClick and OnTooltipCloseClick
            // compare against.
            IMenuItem infoTipOrButton;
            string menuName = string.Empty;
            string Tooltip = string.Empty;
            Style kStyle = null;
            if (infoMode == InfomationMode.InfoTip)
            {
                menuName = _menuName;
                kStyle = Application.Current.Resources["InfoTooltip"] as Style;
            }
            else
            {
                menuName = "i";
                kStyle = Application.Current.Resources["InfoButton"] as Style;
            }
            infoTipOrButton = GetIMenuItem(true, menuName, kStyle);
            infoTipOrButton.MenuData = _menuName;
            if (infoMode == InfomationMode.InfoTip)
            {
                infoTipOrButton.MenuImage = "/IXVEVO.Omen.MacrosModule;component/Assets/group-3.png";
                infoTipOrButton.MenuVisibility = false;
                infoTipOrButton.MenuCommand = new DelegateCommand<string>(OnTooltipCloseClick);
            }
            else
            {
                infoTipOrButton.MenuCommand = new DelegateCommand<string>(OnInfoButtonClick);
            }
            return infoTipOrButton;
        }

        private void OnInfoButtonClick(string obj)
        {
            var g = Guid.NewGuid();
            var trackingId = g.ToString();

            // The button's MenuData, a title string, selects which tooltip to toggle.
            if (obj.Equals(Resources.Text_Display_Options))
            {
                EditorPageDelayOptionInfoTip.MenuVisibility = !EditorPageDelayOptionInfoTip.MenuVisibility;
            }
            if (obj.Equals(Resources.Text_Key_Sequence))
            {
                EditorPageInputKeyInfoTip.MenuVisibility = !EditorPageInputKeyInfoTip.MenuVisibility;
            }

            var paHPAAction = HPAMacroAction.Configure_Clicked;
            if (EditorPageRecordButton.MenuName.Equals(Resources.Text_Stop))
            {
                paHPAAction = HPAMacroAction.Record_Clicked;
            }
            if (EditorPageRecordButton.MenuName.Equals(Resources.Text_Resume))
            {
                paHPAAction = HPAMacroAction.Pause_Clicked;
            }
            _analyticsService.SetCustomDimension(trackingId,
                19, EnumHPACustomDimScreen.Macros.ToString(), false);
            _analyticsService.SetCustomDimension(trackingId, 
                67, EditorPageEditingItem.KeyItemStatus.ToString(), false);
            _analyticsService.TrackEvent(trackingId,
                HPAMacroCategory.Tooltips.ToString(),
                paHPAAction.ToString(),
                obj.ToString(), 0, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                $"TrackID={trackingId}, Category=MacrosModule, Action={paHPAAction.ToString()}");
        }

        private void OnTooltipCloseClick(string obj)
        {
            // The tooltip's own text, kept in MenuData, selects which tooltip to close.
            if (obj.Equals(Resources.Text_ToolTip_Display_Option))
            {
                EditorPageDelayOptionInfoTip.MenuVisibility = !EditorPageDelayOptionInfoTip.MenuVisibility;
            }
            if (obj.Equals(Resources.Text_Tooltip_Key_Sequence))
            {
                EditorPageInputKeyInfoTip.MenuVisibility = !EditorPageInputKeyInfoTip.MenuVisibility;
            }
        }

        private void SetToolTipToFalse()
        {
            EditorPageDelayOptionInfoTip.MenuVisibility = false;
            EditorPageInputKeyInfoTip.MenuVisibility = false;
        }

        private void SetClearUndoStatus(bool isClear)
        {
            // Clear and Undo are always shown one at a time, never together.
            BtnClear.MenuVisibility = isClear;
            BtnUndo.MenuVisibility = !isClear;
        }

        private void CloneInputKeys(ObservableCollection<InputKeyInfo> srcInputKey, ObservableCollection<InputKeyInfo> descInputKey)
        {
            // Appends a clone of every source row and connects each clone to this model's
            // handlers. The destination is not cleared, so callers clear it first when replacing
            // its contents.
            InputKeyInfo key;
            foreach (InputKeyInfo kInfo in srcInputKey)
            {
                key = kInfo.Clone() as InputKeyInfo;
                SetInputKeyEvents(key.Type, key);
                descInputKey.Add(key);
            }
        }

        private void OnInputKeyClearClick(string obj)
        {
            var g = Guid.NewGuid();
            var trackingId = g.ToString();

            // An empty list has nothing to clear and sends no analytics.
            if (EditorPageEditingItem.InputKeys.Count == 0)
            {
                return;
            }
            EditorPageEditingItem.InputKeys.Clear();
            // Undo is offered only when editing a stored macro, whose stored lists it restores
            // from.
            if (EditorPageEditingItem.KeyItemStatus == ItemStatus.Edit)
            {
                SetClearUndoStatus(false);
            }
            EditorPageInputPanelMask.MenuName = Resources.Text_Select_Record_to_start;                 //waiting board
            EditorPageInputPanelMask.MenuVisibility = true;
            EditorPageInputKeyMessage.IsVisible = false;
            // Clearing counts as a change, so Save is enabled.
            EditorPageSaveButton.MenuEnabled = true;

            #region Analytics
            var paHPAAction = HPAMacroAction.Configure_Clear;
            if (EditorPageRecordButton.MenuName.Equals(Resources.Text_Record))
            {
                paHPAAction = HPAMacroAction.Record_Clear;
            }
            if (EditorPageRecordButton.MenuName.Equals(Resources.Text_Resume))
            {
                paHPAAction = HPAMacroAction.Pause_Clear;
            }
            _analyticsService.SetCustomDimension(trackingId,
                19, EnumHPACustomDimScreen.Macros.ToString(), false);
            _analyticsService.SetCustomDimension(trackingId,
                67, EditorPageEditingItem.KeyItemStatus.ToString(), false);
            _analyticsService.TrackEvent(trackingId,
                HPAMacroCategory.MacroKeys.ToString(),
                paHPAAction.ToString(),
                string.Empty, 0, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                $"TrackID={trackingId}, Category=MacrosModule, Action={paHPAAction.ToString()}");
            #endregion

            SetEditorPageRecordBtnStatus(RecordStatus.Record);
        }

        private void OnInputKeyUndoClick(string obj)
        {
            var g = Guid.NewGuid();
            var trackingId = g.ToString();
            // Puts the stored list for the current delay option back into the editor list. Undo is
            // made visible only by Clear, which empties that list first.
            if (EditorPageEditingItem.KeyDelayOption == DelayOptions.CustomDelay)
            {
                CloneInputKeys(_tmpSeletcItemSrc.InputKeysCustomDelay, EditorPageEditingItem.InputKeys);
            }
            else
            {
                CloneInputKeys(_tmpSeletcItemSrc.InputKeysRecordDelay, EditorPageEditingItem.InputKeys);
            }
            // With keys back, the prompt mask and Undo are hidden, and the key message shows
            // again.
            EditorPageInputPanelMask.MenuVisibility = false;
            SetClearUndoStatus(true);
            EditorPageInputKeyMessage.IsVisible = true;

            #region Analytics
            var paHPAAction = HPAMacroAction.Configure_Undo;
            if (EditorPageRecordButton.MenuName.Equals(Resources.Text_Record))
            {
                paHPAAction = HPAMacroAction.Record_Undo;
            }
            if (EditorPageRecordButton.MenuName.Equals(Resources.Text_Resume))
            {
                paHPAAction = HPAMacroAction.Pause_Undo;
            }
            _analyticsService.SetCustomDimension(trackingId,
                19, EnumHPACustomDimScreen.Macros.ToString(), false);
            _analyticsService.SetCustomDimension(trackingId,
                67, EditorPageEditingItem.KeyItemStatus.ToString(), false);
            _analyticsService.TrackEvent(trackingId,
                HPAMacroCategory.MacroKeys.ToString(),
                paHPAAction.ToString(),
                string.Empty, 0, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                $"TrackID={trackingId}, Category=MacrosModule, Action={paHPAAction.ToString()}");
            #endregion

            SetEditorPageRecordBtnStatus(RecordStatus.Resume);              //切换record      
        }

        #endregion

        #region 公共方法/属性
        public void Initialize()
        {
            // Sets up the model. It picks the platform and then its registry paths, buffer and
            // transport, loads macros between the two holders, pushes the assignments on
            // non-Dragons10 platforms and registers the keyboard hooks. It must run before any
            // Get* member is read.
            platformInfo = new MacroPlatformInfo();
            try
            {
                // A detection failure is logged and leaves the platform at its default value,
                // which ends setup below.
                platformInfo.Platform = DeviceModel.Instance.GetDevice();
                if (platformInfo.Platform == DeviceEnums.DeviceType.ShaoFasterNotebook)
                {
                    // A ShaoFasterNotebook for which FourZoneHelper.IsSupported is false is
                    // handled as Dragons10.
                    bool IsShaoFasterUOBDeviceSupported = FourZoneHelper.IsSupported;
                    if (!IsShaoFasterUOBDeviceSupported)
                    {
                        platformInfo.Platform = DeviceEnums.DeviceType.Dragons10;
                    }
                    
                }
            }
            catch (Exception e)
            {
                this.LogError(e.Message);
            }
            switch (platformInfo.Platform)
            {
                case DeviceEnums.DeviceType.Dragons10:
                    //平台注册路径
                    platformInfo.RegMacrosPath = "SOFTWARE\\IXVEVO\\VALVARA Ally\\DragonMacro\\Macros";
                    // The registry paths are fixed per platform. The WelCome flag lives in the
                    // parent key of the macros path.
                    platformInfo.RegProfilePath = "Software\\IXVEVO\\VALVARA Ally\\DragonMacro\\Profiles\\Current Profile\\Key Assignments";

                    // Dragons10 uses a 64-byte buffer, a key-code table from an embedded JSON
                    // resource for ExchangeScanCodeToUSBKeyboard, and a pipe client instead of
                    // WMI.
                    platformInfo.bMacroKeyRawArray = new byte[64];            //全部赋值后再发送
                    platformInfo.MacroKeyBufferSize = 64;

                    _dragonKeyMapTable = new Dictionary<string, string>();
                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("IXVEVO.Omen.MacrosModule.JSON.DragonKeyMapping.json"))
                    {
                        var streamReader = new StreamReader(stream);
                        var text = streamReader.ReadToEnd();
                        _dragonKeyMapTable = JsonConvert.DeserializeObject<Dictionary<string,string>>(text);
                    }
                    
                    pClient = new PipeClientV2("IXVEVO.Omen.Background.DragonKBMcu", null, false);
                    break;
                default:
                    //平台注册路径
                    platformInfo.RegMacrosPath = "SOFTWARE\\IXVEVO\\VALVARA Ally\\KeyboardMacro\\Macros";
                    platformInfo.RegProfilePath = "Software\\IXVEVO\\VALVARA Ally\\KeyboardMacro\\Profiles\\Current Profile\\Key Assignments";

                    // Other platforms use a buffer of MacroModelConsts.MacroKeyBufferSizeMarlins
                    // bytes. The WMI command and type values are passed to the BIOS call
                    // unchanged.
                    platformInfo.bMacroKeyRawArray = new byte[MacroModelConsts.MacroKeyBufferSizeMarlins];            //全部赋值后再发送
                    platformInfo.MacroKeyBufferSize = MacroModelConsts.MacroKeyBufferSizeMarlins;
                    platformInfo.HPWMICommand = 131080;
                    platformInfo.HPWMICMDTypeSet = 15;
                    platformInfo.HPWMICMDTypeGet = 15;
                    break;
            }
            // With the default platform type nothing else is set up: no rows and no hooks.
            if (platformInfo.Platform == default(DeviceEnums.DeviceType))
            {
                return;
            }

            //初始化 Create New Macros, UnAssen
            var macItem_New = GetMacrosItem(Resources.Text_Create_new, false);
            // Create new comes first with order 0, before loading, so the sort in GetMacrosFromReg
            // keeps it at index 0.
            macItem_New.MacroOrder = 0;
            macItem_New.MacroName.MenuAutomationId = "MacrosPnP1DropdownlistCreatenew";
            _macrosItemSource = new ObservableCollection<MacroKeyItem>() { macItem_New };
            GetMacrosFromReg();
            
            var macItem_UnAssen = GetMacrosItem(Resources.Text_Unassigned, false);
            // Unassigned goes last, after loading, with an order equal to its index.
            macItem_UnAssen.MacroOrder = _macrosItemSource.Count;
            macItem_UnAssen.MacroName.MenuAutomationId = "MacrosPnP1DropdownlistUnassigned";
            _macrosItemSource.Add(macItem_UnAssen);

            switch (platformInfo.Platform)
            {
                case DeviceEnums.DeviceType.Dragons10:
                    break;
                default:
                    // The buffer push blocks on the BIOS call, so it runs off the calling thread.
                    Task.Run(()=>
                    {
                        SetMacrosToSystemInfoService(platformInfo.Platform,EnumMacroKeyDragons.P1, null);
                    });
                    break;
            }
            // From here on key events reach OnKeyboardKeyDown and OnKeyboardKeyUp, but those
            // handlers act only while recording or editing a key.
            OmenHwndSourceHook.Instance.RegisterKeyDownEvent(OnKeyboardKeyDown);
            OmenHwndSourceHook.Instance.RegisterKeyUpEvent(OnKeyboardKeyUp);
        }

        private void PrintByteToString(byte[] pData,string msg="")
        {
            // Logs the bytes as hex, each followed by '|'; for example, {0x01, 0xAB} becomes
            // "01|AB|". A null array logs Data 0.
            if (pData==null)
            {
                this.LogInfo($"PrintByte Msg {msg} Data 0");
                return;
            }
            System.Text.StringBuilder sbdMacro = new System.Text.StringBuilder();
            foreach (byte openByteValue in pData)  
            {  
                sbdMacro.Append(openByteValue.ToString("X2"));  
                sbdMacro.Append("|");  
            }
            this.LogInfo(string.Format($"PrintByte Msg {msg} Data " + sbdMacro.ToString()));
            sbdMacro.Clear();
        }
        private void OnWelComeGoClick(string obj)
        {
            var g = Guid.NewGuid();
            var trackingId = g.ToString();
            // Hides the welcome page and stores WelCome = 0 in the parent of the macros key so it
            // stays hidden. GetWelComePage reads the same value.
            WelComePage.MenuVisibility = false;
            // Removing the last path segment gives the parent key; for example, A\B\Macros becomes
            // A\B.
            var xWelMacPath = platformInfo.RegMacrosPath.Remove(platformInfo.RegMacrosPath.LastIndexOf("\\"));
            ProcRegistryValues(xWelMacPath, "WelCome", false, 0);

            #region Analytics
            _analyticsService.SetCustomDimension(trackingId,
                19, EnumHPACustomDimScreen.Macros.ToString(), false);
            _analyticsService.TrackEvent(trackingId,
                HPAMacroCategory.WindowsButton.ToString(),
                HPAMacroAction.GetStartedClicked.ToString(),
                string.Empty, 0, false);

            _analyticsService.TrackView(Guid.NewGuid().ToString(), "/macros");
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                $"TrackID={trackingId}, Category=MacrosModule, Action={HPAMacroAction.GetStartedClicked.ToString()}");
            #endregion
        }

        private int GetAssignedMacroKeys()
        {
            // Counts keys whose profile value names a macro, checking each enum key except FN.
            // Values before ALT_P1 are read by enum name and the rest by their _fnMarlinMacroKeys
            // label. Missing or empty values are not counted.
            int iMacroCount = 0;
            string regVal = string.Empty;
            foreach (EnumMacroKeyMarlins em in System.Enum.GetValues(typeof(EnumMacroKeyMarlins)))
            {
                if (em == EnumMacroKeyMarlins.FN)
                    continue;

                ProcRegResult xResult;
                if (em < EnumMacroKeyMarlins.ALT_P1)
                {
                    xResult = ProcRegistryValues(this.platformInfo.RegProfilePath, em.ToString());
                }
                else
                {
                    xResult = ProcRegistryValues(this.platformInfo.RegProfilePath, _fnMarlinMacroKeys[em]);
                }

                if (xResult.procResult)
                {
                    if (!string.IsNullOrEmpty(((RegistryValueResult)xResult.procRegData).DataValue.ToString()))
                    {
                        ++iMacroCount;
                    }
                }
            }
            return iMacroCount;
        }

        private void OnMacroMainUILoaded(RoutedEventArgs obj)
        {
            var g = Guid.NewGuid();
            var trackingId = g.ToString();
            
            // The count metrics are sent once per model: the number of stored macros (rows minus
            // the two holders) and the number of assigned keys.
            if (!isUILoaded)
            {
                var hpaAction = HPAMacroAction.OnMacroMainUILoaded;

                #region Analytics
                _analyticsService.SetCustomMetric(trackingId,
                    3, this._macrosItemSource.Count()-2);
                _analyticsService.TrackEvent(trackingId,
                    HPAMacroCategory.MacroKeys.ToString(),
                    hpaAction.ToString(),
                    string.Empty, 0, false);
                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                    $"TrackID={trackingId}, Category=MacrosModule, Action={nameof(OnMacroMainUILoaded)}");

                g = Guid.NewGuid();
                trackingId = g.ToString();
                _analyticsService.SetCustomMetric(trackingId,
                    2, GetAssignedMacroKeys());
                _analyticsService.TrackEvent(trackingId,
                    HPAMacroCategory.MacroKeys.ToString(),
                    hpaAction.ToString(),
                    string.Empty, 0, false);
                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                    $"TrackID={trackingId}, Category=MacrosModule, Action={nameof(OnMacroMainUILoaded)}");
                #endregion
                isUILoaded = !isUILoaded;
            }
            // Every load tracks the welcome view if it is showing, and otherwise the macros view.
            if (WelComePage.MenuVisibility)
            {
                g = Guid.NewGuid();
                trackingId = g.ToString();
                _analyticsService.TrackView(trackingId, "/macros_welcome");
                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                    $"TrackID={trackingId}, ViewData=/macros_welcome");
            }
            else
            {
                g = Guid.NewGuid();
                trackingId = g.ToString();
                _analyticsService.TrackView(trackingId, "/macros");
                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                    $"TrackID={trackingId}, ViewData=/macros");
            }
        }

        public string BackgroundImage => "/IXVEVO.Omen.Core.UI.Common;component/Assets/valvara-control-bgd-dark.png";

        /// <summary>
        /// 获取前端绑定的<see cref="IMenuItem"/>对象
        /// </summary>
        /// <returns></returns>
        public IMenuItem GetIMenuItem(bool isBindable = false, string menuName = "", Style menuStyle = null,
            bool menuEnable = true, bool menuVisibility = true, bool menuChecked = true
            ,string menuData = "", string menuImage = "", string menuImagePressed = "")
        {
            // Bindable items are MacroMenuItem and the others MenuItem. Members later cast to
            // MacroMenuItem, such as the Record button, must be built with isBindable true. The
            // defaults leave an item enabled, visible and checked.
            IMenuItem iMenuItem;
            if (isBindable)
            {
                iMenuItem = new MacroMenuItem
                {
                    MenuName = menuName,
                    MenuStyle = menuStyle,
                    MenuEnabled = menuEnable,
                    MenuVisibility = menuVisibility,
                    MenuData=menuData,
                    MenuImage = menuImage,
                    MenuImagePressed = menuImagePressed,
                    MenuChecked = menuChecked
                };
            }
            else
            {
                iMenuItem = new MenuItem()
                {
                    MenuName = menuName,
                    MenuStyle = menuStyle,
                    MenuEnabled = menuEnable,
                    MenuVisibility = menuVisibility,
                    MenuData = menuData,
                    MenuImage = menuImage,
                    MenuImagePressed = menuImagePressed,
                    MenuChecked = menuChecked
                };
            }

            return iMenuItem;
        }

        /// <summary>
        /// 获取基础描述样式
        /// </summary>
        /// <param name="marginThick"></param>
        /// <param name="foregroundColor"></param>
        /// <param name="fontSize"></param>
        /// <param name="txtAlign"></param>
        /// <param name="valign"></param>
        /// <param name="halign"></param>
        /// <param name="txtWidth"></param>
        /// <returns></returns>
        public Style GetBaseDescStyle(
            Thickness marginThick,
            SolidColorBrush foregroundColor,
            double fontSize = 18,
            TextAlignment txtAlign = TextAlignment.Center,
            VerticalAlignment valign = VerticalAlignment.Center,
            HorizontalAlignment halign = HorizontalAlignment.Stretch,
            double txtWidth = double.NaN
            )
        {
            // Builds a new TextBlock style on each call. The default width NaN leaves the width
            // automatic.
            return new Style
            {
                Setters =
                {
                    new Setter(TextBlock.TextAlignmentProperty,txtAlign),
                    new Setter(TextBlock.FontFamilyProperty, new FontFamily("Gotham")),
                    new Setter(TextBlock.FontSizeProperty, fontSize),
                    new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap),
                    new Setter(TextBlock.ForegroundProperty, foregroundColor),
                    new Setter(TextBlock.MarginProperty, marginThick),
                    new Setter(TextBlock.VerticalAlignmentProperty,valign),
                    new Setter(TextBlock.HorizontalAlignmentProperty,halign),
                    new Setter(TextBlock.WidthProperty,txtWidth)
                }
            };
        }

        /// <summary>
        /// 获取<see cref="MacroKeyItem"/>项
        /// </summary>
        public ObservableCollection<MacroKeyItem> GetMacroItems => _macrosItemSource;

        /// <summary>
        /// 获取<see cref="MacroKeyAssignment"/>项
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<MacroKeyAssignment> GetMacroKeyAssignments()
        {
            // Builds the six rows, P1 to P6, each sharing _macrosItemSource as its combo source
            // and using this model's handlers. Call it after Initialize, or the combo sources are
            // null. Rows start grey and italic, the unassigned look, until their combo boxes load.
            // Each call replaces _keyAssignments.
            _keyAssignments = new ObservableCollection<MacroKeyAssignment>() {
                   new MacroKeyAssignment
                {
                    MacroKeyID=EnumMacroKeyMarlins.P1,
                    MacroKey=new MacroKeyDataContent
                    {
                        KeyName="P1",
                        KeyStyle=Application.Current.Resources["sAssignMacroKey"] as Style,
                        KeyForeground=Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                        KeyDefForeground=Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                        KeyFontStyle= System.Windows.FontStyles.Italic,
                        KeyFontWeight=FontWeight.FromOpenTypeWeight(300)
                    },
                    MacroSave= GetIMenuItem(true, Resources.Text_Saved, Application.Current.Resources["sSavedStyle"] as Style, true, false),
                    CmdCbxLoaded = new DelegateCommand<RoutedEventArgs>(OnCbxLoaded),
                    MacroCbxItemSrc=this._macrosItemSource,
                    
                    CmdOnAssignmentMouseEnter=new DelegateCommand<MouseEventArgs>(OnAssignmentMouseEnterCommand),
                    CmdOnAssignmentMouseLeave=new DelegateCommand<MouseEventArgs>(OnAssignmentMouseLeaveCommand),
                    CmdCbxSelectionChanged=new DelegateCommand<SelectionChangedEventArgs>(OnCbxSelectionChanged),
                    MacroAutoID="MacrosPnP1Dropdownlist"
                },
                new MacroKeyAssignment
                {
                    MacroKeyID=EnumMacroKeyMarlins.P2,
                    MacroKey=new MacroKeyDataContent
                    { 
                        KeyName="P2",
                        KeyStyle=Application.Current.Resources["sAssignMacroKey"] as Style,
                        KeyForeground=Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                        KeyDefForeground=Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                        KeyFontStyle= System.Windows.FontStyles.Italic,
                        KeyFontWeight=FontWeight.FromOpenTypeWeight(300)
                    },
                    MacroSave= GetIMenuItem(true, Resources.Text_Saved, Application.Current.Resources["sSavedStyle"] as Style, true, false),
                    CmdCbxLoaded = new DelegateCommand<RoutedEventArgs>(OnCbxLoaded),
                    MacroCbxItemSrc=this._macrosItemSource,
                    CmdOnAssignmentMouseEnter=new DelegateCommand<MouseEventArgs>(OnAssignmentMouseEnterCommand),
                    CmdOnAssignmentMouseLeave=new DelegateCommand<MouseEventArgs>(OnAssignmentMouseLeaveCommand),
                    CmdCbxSelectionChanged=new DelegateCommand<SelectionChangedEventArgs>(OnCbxSelectionChanged),
                    MacroAutoID="MacrosPnP2Dropdownlist"
                },
                new MacroKeyAssignment
                {
                    MacroKeyID=EnumMacroKeyMarlins.P3,
                    MacroKey=new MacroKeyDataContent
                    {
                        KeyName="P3",
                        KeyStyle=Application.Current.Resources["sAssignMacroKey"] as Style,
                        KeyForeground=Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                        KeyDefForeground=Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                        KeyFontStyle= System.Windows.FontStyles.Italic,
                        KeyFontWeight=FontWeight.FromOpenTypeWeight(300)
                    },
                    MacroSave= GetIMenuItem(true, Resources.Text_Saved, Application.Current.Resources["sSavedStyle"] as Style, true, false),
                    CmdCbxLoaded = new DelegateCommand<RoutedEventArgs>(OnCbxLoaded),
                    MacroCbxItemSrc=this._macrosItemSource,
                    CmdOnAssignmentMouseEnter=new DelegateCommand<MouseEventArgs>(OnAssignmentMouseEnterCommand),
                    CmdOnAssignmentMouseLeave=new DelegateCommand<MouseEventArgs>(OnAssignmentMouseLeaveCommand),
                    CmdCbxSelectionChanged=new DelegateCommand<SelectionChangedEventArgs>(OnCbxSelectionChanged),
                    MacroAutoID="MacrosPnP3Dropdownlist"
                },
                new MacroKeyAssignment
                {
                    MacroKeyID=EnumMacroKeyMarlins.P4,
                    MacroKey=new MacroKeyDataContent
                    {
                        KeyName="P4",
                        KeyStyle=Application.Current.Resources["sAssignMacroKey"] as Style,
                        KeyForeground=Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                        KeyDefForeground=Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                        KeyFontStyle= System.Windows.FontStyles.Italic,
                        KeyFontWeight=FontWeight.FromOpenTypeWeight(300)
                    },
                    MacroSave= GetIMenuItem(true, Resources.Text_Saved, Application.Current.Resources["sSavedStyle"] as Style, true, false),
                    CmdCbxLoaded = new DelegateCommand<RoutedEventArgs>(OnCbxLoaded),
                    MacroCbxItemSrc=this._macrosItemSource,
                    CmdOnAssignmentMouseEnter=new DelegateCommand<MouseEventArgs>(OnAssignmentMouseEnterCommand),
                    CmdOnAssignmentMouseLeave=new DelegateCommand<MouseEventArgs>(OnAssignmentMouseLeaveCommand),
                    CmdCbxSelectionChanged=new DelegateCommand<SelectionChangedEventArgs>(OnCbxSelectionChanged),
                    MacroAutoID="MacrosPnP4Dropdownlist"
                },
                new MacroKeyAssignment
                {
                    MacroKeyID=EnumMacroKeyMarlins.P5,
                    MacroKey=new MacroKeyDataContent
                    {
                        KeyName="P5",
                        KeyStyle=Application.Current.Resources["sAssignMacroKey"] as Style,
                        KeyForeground=Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                        KeyDefForeground=Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                        KeyFontStyle= System.Windows.FontStyles.Italic,
                        KeyFontWeight=FontWeight.FromOpenTypeWeight(300)
                    },
                    MacroSave= GetIMenuItem(true, Resources.Text_Saved, Application.Current.Resources["sSavedStyle"] as Style, true, false),
                    CmdCbxLoaded = new DelegateCommand<RoutedEventArgs>(OnCbxLoaded),
                    MacroCbxItemSrc=this._macrosItemSource,
                    CmdOnAssignmentMouseEnter=new DelegateCommand<MouseEventArgs>(OnAssignmentMouseEnterCommand),
                    CmdOnAssignmentMouseLeave=new DelegateCommand<MouseEventArgs>(OnAssignmentMouseLeaveCommand),
                    CmdCbxSelectionChanged=new DelegateCommand<SelectionChangedEventArgs>(OnCbxSelectionChanged),
                    MacroAutoID="MacrosPnP5Dropdownlist"
                },
                new MacroKeyAssignment
                {
                    MacroKeyID=EnumMacroKeyMarlins.P6,
                    MacroKey=new MacroKeyDataContent
                    {
                        KeyName="P6",
                        KeyStyle=Application.Current.Resources["sAssignMacroKey"] as Style,
                        KeyForeground=Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                        KeyDefForeground=Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                        KeyFontStyle= System.Windows.FontStyles.Italic,
                        KeyFontWeight=FontWeight.FromOpenTypeWeight(300)
                    },
                    MacroSave= GetIMenuItem(true, Resources.Text_Saved, Application.Current.Resources["sSavedStyle"] as Style, true, false),
                    CmdCbxLoaded = new DelegateCommand<RoutedEventArgs>(OnCbxLoaded),
                    MacroCbxItemSrc=this._macrosItemSource,
                    CmdOnAssignmentMouseEnter=new DelegateCommand<MouseEventArgs>(OnAssignmentMouseEnterCommand),
                    CmdOnAssignmentMouseLeave=new DelegateCommand<MouseEventArgs>(OnAssignmentMouseLeaveCommand),
                    CmdCbxSelectionChanged=new DelegateCommand<SelectionChangedEventArgs>(OnCbxSelectionChanged),
                    MacroAutoID="MacrosPnP6Dropdownlist"
                }
            };

            return _keyAssignments;
        }

        /// <summary>
        /// 获取<see cref="IMenuItem"/>项
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<IMenuItem> GetMacroKeyModes()
        {
            // The first mode starts checked, so the rows start in P1–P6 mode.
            _macroKeyModes = new ObservableCollection<IMenuItem>()
            {
                new MenuItem
                {
                    MenuName=$"{EnumMacroKeyMarlins.P1.ToString()}-{EnumMacroKeyMarlins.P6.ToString()}",
                    MenuStyle=Application.Current.Resources["sMacroKeyMode"] as Style,
                    MenuChecked=true,
                    MenuCommand=new DelegateCommand<string>(OnMacroModeKeyClick),
                    MenuAutomationId="MacrosPnButton"
                },
                new MenuItem
                {
                    MenuName=$"{EnumMacroKeyMarlins.FN.ToString()}+{EnumMacroKeyMarlins.P1.ToString()}-{EnumMacroKeyMarlins.P6.ToString()}",
                    MenuStyle=Application.Current.Resources["sMacroKeyMode"] as Style,
                    MenuChecked=false,
                    MenuCommand=new DelegateCommand<string>(OnMacroModeKeyClick),
                    MenuAutomationId="MacrosFnButton"
                }
            };
            return _macroKeyModes;
        }

        /// <summary>
        /// 获取图片<see cref="MacroKeyImgDataContent"/>项
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<IMacroKeyDataContent> GetImageMacroKeys()
        {
            // FN comes first so index 0 is the FN image and P1–P6 sit at indexes 1–6, which
            // matches the key ids SetImageMacroKeyColors uses. The numbers are canvas positions on
            // the keyboard image.
            _imgMacroKeys = new ObservableCollection<IMacroKeyDataContent>()
            {
                new MacroKeyImgDataContent
                {
                    KeyName=EnumMacroKeyMarlins.FN.ToString(),
                    KeyStyle=Application.Current.Resources["sImageMacroKey"] as Style,
                    KeyForeground=Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                    KeyDefForeground=Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                    ImgKeyCanvasTop=163,
                    ImgKeyCanvasLeft=85
                },
                new MacroKeyImgDataContent
                {
                    KeyName=EnumMacroKeyMarlins.P1.ToString(),
                    KeyStyle=Application.Current.Resources["sImageMacroKey"] as Style,
                    KeyForeground=Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                    KeyDefForeground=Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                    ImgKeyCanvasTop=15.0,
                    ImgKeyCanvasLeft=15.0
                },
                new MacroKeyImgDataContent
                {
                    KeyName=EnumMacroKeyMarlins.P2.ToString(),
                    KeyStyle=Application.Current.Resources["sImageMacroKey"] as Style,
                    KeyForeground=Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                    KeyDefForeground=Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                    ImgKeyCanvasTop=48.0,
                    ImgKeyCanvasLeft=15.0
                },
                new MacroKeyImgDataContent
                {
                    KeyName=EnumMacroKeyMarlins.P3.ToString(),
                    KeyStyle=Application.Current.Resources["sImageMacroKey"] as Style,
                    KeyForeground=Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                    KeyDefForeground=Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                    ImgKeyCanvasTop=75.5,
                    ImgKeyCanvasLeft=15.0
                },
                new MacroKeyImgDataContent
                {
                    KeyName=EnumMacroKeyMarlins.P4.ToString(),
                    KeyStyle=Application.Current.Resources["sImageMacroKey"] as Style,
                    KeyForeground=Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                    KeyDefForeground=Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                    ImgKeyCanvasTop=103.0,
                    ImgKeyCanvasLeft=15.0
                },
                new MacroKeyImgDataContent
                {
                    KeyName=EnumMacroKeyMarlins.P5.ToString(),
                    KeyStyle=Application.Current.Resources["sImageMacroKey"] as Style,
                    KeyForeground=Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                    KeyDefForeground=Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                    ImgKeyCanvasTop=130.5,
                    ImgKeyCanvasLeft=15.0
                },
                new MacroKeyImgDataContent
                {
                    KeyName=EnumMacroKeyMarlins.P6.ToString(),
                    KeyStyle=Application.Current.Resources["sImageMacroKey"] as Style,
                    KeyForeground=Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                    KeyDefForeground=Application.Current.Resources["ButtonTextDefaultForegroundColor"] as SolidColorBrush,
                    ImgKeyCanvasTop=159.0,
                    ImgKeyCanvasLeft=15.0
                }
            };
            return _imgMacroKeys;
        }
        #region 父页

        /// <summary>
        /// 获得父页<see cref="IMenuItem"/>项
        /// <returns></returns>
        /// </summary>
        public IMenuItem GetEditorPageVisible
        {
            get
            {
                // Each read creates a new item. Its command navigates to the full-screen editor
                // named in MenuData.
                EditorPageVisible = GetIMenuItem(true);
                EditorPageVisible.MenuCommand = CommonUIHelpers.Instance.NavigateToFullScreenCommand;
                EditorPageVisible.MenuData = "MacroKeyEditor";
                return EditorPageVisible;
            }

        }
        #region Right
        #region  Top
        /// <summary>
        /// 获取编辑消息<see cref="IMenuItem"/>项
        /// </summary>
        /// <returns></returns>
        public IMenuItem GetEditorMessages
        {
            get
            {
                // Starts hidden with placeholder text; the save handler sets the real message.
                EditorPageErrorMacroMessage = GetIMenuItem(true, Resources.Text_EditorMsg_Name_exist + " \"DummyMsg\"",
                GetBaseDescStyle(new Thickness(0),
                    Application.Current.Resources["OrangishRedColor"] as SolidColorBrush,
                    16, TextAlignment.Right,
                    VerticalAlignment.Center,
                    HorizontalAlignment.Stretch));
                EditorPageErrorMacroMessage.MenuVisibility = false;
                return EditorPageErrorMacroMessage;
            }

        }

        /// <summary>
        /// 获取编辑按钮<see cref="IMenuItem"/>项
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<IMenuItem> GetEditorButtons
        {
            get
            {
                // Save starts disabled; the handlers enable it after a change.
                EditorPageSaveButton = GetIMenuItem(true, Resources.Text_Save,Application.Current.Resources["sMacroOPButton"] as Style);
                EditorPageSaveButton.MenuEnabled = false;
                EditorPageSaveButton.MenuCommand = new DelegateCommand<string>(OnEditorPageSaveClick);
                EditorPageSaveButton.MenuAutomationId = "MacrosCreatenewSaveButton";

                // Bindable, so the MenuRecordStatus cast below and in SetEditorPageRecordBtnStatus
                // works.
                EditorPageRecordButton = GetIMenuItem(true, Resources.Text_Record, Application.Current.Resources["sRecordButton"] as Style);
                EditorPageRecordButton.MenuCommand = new DelegateCommand<string>(OnEditorPageRecordClick);
                (EditorPageRecordButton as MacroMenuItem).MenuRecordStatus = RecordStatus.Record;
                EditorPageRecordButton.MenuAutomationId = "MacrosCreatenewRecordButton";

                EditorPageCancelButton = GetIMenuItem(true, IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Cancel, Application.Current.Resources["TextButtonStyle"] as Style);
                EditorPageCancelButton.MenuCommand = new DelegateCommand<string>(OnEditorPageCancelClick);
                EditorPageCancelButton.MenuAutomationId = "MacrosCreatenewCancelButton";
                // Returned in display order: Cancel, Record, Save.
                return new ObservableCollection<IMenuItem>()
                {
                    EditorPageCancelButton,
                    EditorPageRecordButton,
                    EditorPageSaveButton
                };
            }

        }

        /// <summary>
        /// 获取编辑项<see cref="IMacroKeyItem"/>项
        /// </summary>
        /// <returns></returns>
        public IMacroKeyItem GetEditingItem
        {
            get
            {
                // Each read replaces the editor copy, and the handlers use the newest one.
                EditorPageEditingItem = new MacroKeyItem();
                return EditorPageEditingItem;
            }
        }

        #endregion
        #region Left

        #region Delay Option
        /// <summary>
        /// 显示选项标题<see cref="IMenuItem"/>项
        /// </summary>
        public IMenuItem GetEditorDelayOptionTitle
        {
            get
            {
                // The title is not kept in a field, and no handler refers to it.
                return GetIMenuItem(false, Resources.Text_Display_Options,
                GetBaseDescStyle(new Thickness(0), Application.Current.Resources["WarmGreyColor"] as SolidColorBrush, 16,
                TextAlignment.Left,
                VerticalAlignment.Center,
                HorizontalAlignment.Stretch));
            }
        }

        /// <summary>
        /// 显示选项信息按钮<see cref="IMenuItem"/>项
        /// </summary>
        public IMenuItem GetDelayOptionInfoBtn
        {
            get
            {
                // This button's MenuData is the title string that OnInfoButtonClick matches.
                return EditorPageDelayOptionInfoBtn = GetInfoButtonOrTip(InfomationMode.InfoButton, Resources.Text_Display_Options);
            }
        }

        /// <summary>
        /// 显示选项信息提示<see cref="IMenuItem"/>项
        /// </summary>
        public IMenuItem GetDelayOptionInfoTip
        {
            get
            {
                // The tooltip text is also the key that OnTooltipCloseClick matches.
                EditorPageDelayOptionInfoTip = GetInfoButtonOrTip(InfomationMode.InfoTip, Resources.Text_ToolTip_Display_Option);
                EditorPageDelayOptionInfoTip.MenuAutomationId = "MacrosCreatenewDelayotionTipButton";
                EditorPageDelayOptionInfoTip.MenuDescription = "MacrosCreatenewDelayotionTipXButton";
                return EditorPageDelayOptionInfoTip;
            }

        }

        /// <summary>
        /// 获取延迟录制<see cref="IMenuItem"/>项
        /// </summary>
        public IMenuItem GetDelayRecord
        {
            get
            {
                // The three preset delay options start unchecked. GetDelayCustom keeps
                // GetIMenuItem's checked default.
                return GetIMenuItem(true, Resources.Text_Recored_Delay,
                    Application.Current.Resources["RadioButtonStyle"] as Style, true, true,false);
            }

        }

        /// <summary>
        /// 获取固定延迟<see cref="IMenuItem"/>项
        /// </summary>
        public IMenuItem GetDelayFixed
        {
            get
            {
                return GetIMenuItem(true, Resources.Text_Fixed_Delay,
                    Application.Current.Resources["RadioButtonStyle"] as Style, true, true, false);
            }

        }

        /// <summary>
        /// 获取无延迟<see cref="IMenuItem"/>项
        /// </summary>
        public IMenuItem GetDelayNo
        {
            get
            {
                return GetIMenuItem(true, Resources.Text_No_Delay,
                    Application.Current.Resources["RadioButtonStyle"] as Style, true, true, false);
            }

        }
        #endregion
        #region Input Key Options
        /// <summary>
        /// 获取输入键信息按钮<see cref="IMenuItem"/>项
        /// </summary>
        public IMenuItem GetInputKeyInfoBtn
        {
            get
            {
                return EditorPageInputKeyInfoBtn = GetInfoButtonOrTip(InfomationMode.InfoButton, Resources.Text_Key_Sequence);
            }
        }

        /// <summary>
        /// 获取输入键信息提示<see cref="IMenuItem"/>项
        /// </summary>
        public IMenuItem GetInputKeyInfoTip
        {
            get
            {
                EditorPageInputKeyInfoTip = GetInfoButtonOrTip(InfomationMode.InfoTip, Resources.Text_Tooltip_Key_Sequence);
                EditorPageInputKeyInfoTip.MenuAutomationId = "MacrosCreatenewKeysequenceTipButton";
                EditorPageInputKeyInfoTip.MenuDescription = "MacrosCreatenewKeysequenceTipXButton";
                return EditorPageInputKeyInfoTip;
            }

        }

        /// <summary>
        /// 获取输入键清除<see cref="IMenuItem"/>项
        /// </summary>
        public IMenuItem GetInputKeyClearBtn
        {
            get
            {
                BtnClear = GetIMenuItem(true, Resources.Text_Clear,
                    Application.Current.Resources["TextButtonStyle"] as Style);
                // Clear empties the editor list; in Edit status it also reveals Undo.
                BtnClear.MenuCommand = new DelegateCommand<string>(OnInputKeyClearClick);
                return BtnClear;
            }
        }

        public IMenuItem GetInputKeyUndoBtn
        {
            get
            {
                BtnUndo = GetIMenuItem(true, Resources.Text_Undo,
                    Application.Current.Resources["TextButtonStyle"] as Style);
                BtnUndo.MenuCommand = new DelegateCommand<string>(OnInputKeyUndoClick);
                // Undo starts hidden, and only Clear reveals it.
                BtnUndo.MenuVisibility = false;
                return BtnUndo;
            }
        }
        #endregion

        public IMenuItem GetInputKeyPanelFocus
        {
            get
            {
                // Starts unchecked; Record clicks and single-key editing change it.
                EditorPageInputKeyPanelFocus = GetIMenuItem(true);
                EditorPageInputKeyPanelFocus.MenuChecked = false;
                return EditorPageInputKeyPanelFocus;
            }
        }

        public IMacroKeyDataContent GetInputKeyMessage
        {
            get
            {
                // Starts with the click-a-key prompt, and SetInputKeyMessge switches the text.
                EditorPageInputKeyMessage= new MacroKeyDataContent()
                {
                    KeyName = Resources.Text_EditorMsg_Click_Key,
                    KeyStyle = Application.Current.Resources["sInputKeyMsg"] as Style,
                    KeyForeground = Application.Current.Resources["WarmGreyColor"] as SolidColorBrush
                };
                return EditorPageInputKeyMessage;
            }
        }
        #endregion
        #endregion

        #region Middle

        public IMenuItem GetDataGridMask
        {
            get
            {
                // Mask over the empty macro grid. OnDeleteYes shows it when only the holders
                // remain, and saving hides it.
                DataGridMask = GetIMenuItem(true, Resources.Text_Empty_Macros,
                    Application.Current.Resources["StyleDGMask"] as Style);
                return DataGridMask;
            }

        }
        #endregion
        #region 删除遮罩

        public IMenuItem GetDelMask
        {
            get
            {
                // Delete confirmation overlay, hidden until a delete button is clicked.
                DelMaskVisible = GetIMenuItem(true);
                DelMaskVisible.MenuVisibility = false;
                return DelMaskVisible;
            }
        }
        public ObservableCollection<IMenuItem> GetDelMaskMessages
        {
            get
            {
                var delMaskMsg1 = GetIMenuItem(false, Resources.Text_Msg_Delete,
                    GetBaseDescStyle(new Thickness(0),
                    Application.Current.Resources["WhiteColor"] as SolidColorBrush,
                    18, TextAlignment.Center,
                    VerticalAlignment.Center,
                    HorizontalAlignment.Stretch));
                // The name item is kept in a field so OnDeleteMacroClick can fill it.
                DelMaskMacroName = GetIMenuItem(true, string.Empty,
                    GetBaseDescStyle(new Thickness(0),
                    Application.Current.Resources["WhiteColor"] as SolidColorBrush,
                    18, TextAlignment.Center,
                    VerticalAlignment.Center,
                    HorizontalAlignment.Stretch));

                return new ObservableCollection<IMenuItem>()
                {
                    delMaskMsg1,
                    DelMaskMacroName
                };
            }

        }

        public ObservableCollection<IMenuItem> GetDelMaskButtons
        {
            get
            {
                // Yes confirms through OnDeleteYes and is listed after Cancel.
                var delMaskButtonY = GetIMenuItem(false, IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Yes,
                    Application.Current.Resources["StyleIntelOCButton"] as Style);
                delMaskButtonY.MenuCommand = new DelegateCommand<string>(OnDeleteYes);

                var delMaskButtonCancel = GetIMenuItem(false, IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Cancel,
                    Application.Current.Resources["StyleIntelOCButtonBlack"] as Style);
                delMaskButtonCancel.MenuCommand = new DelegateCommand<string>(OnDeleteCancel);


                return new ObservableCollection<IMenuItem>()
                {
                    delMaskButtonCancel,
                    delMaskButtonY
                };
            }
        }
        #endregion
        #endregion
        public IMenuItem GetDelayCustom
        {
            get
            {
                // Custom delay option. Its MenuEnabled is switched off once custom delays are in
                // use.
                EditorPageCustomDelyMask = GetIMenuItem(true, Resources.Text_Custom_Delay, 
                    Application.Current.Resources["RadioButtonStyle"] as Style);
                return EditorPageCustomDelyMask;
            }

        }

        public DelegateCommand<RoutedEventArgs> GetCmdOnDelayOptionsChecked
        {
            // Each read returns a new command.
            get { return new DelegateCommand<RoutedEventArgs>(OnDelayOptionsChecked); }
        }

        public DelegateCommand<RoutedEventArgs> GetCmdMacroMainLoad
        {
            get { return new DelegateCommand<RoutedEventArgs>(OnMacroMainUILoaded); }
        }
        #region WelCome-

        public IMenuItem GetWelComePage
        {
            get
            {
                // The page shows unless the stored WelCome value reads 0. A value that is not a
                // DWORD converts from null to false. A value that is not there yet is created as
                // 1, and the page keeps its default visibility.
                WelComePage = GetIMenuItem(true);
                var xWelMacPath = platformInfo.RegMacrosPath.Remove(platformInfo.RegMacrosPath.LastIndexOf("\\"));
                var xResult = ProcRegistryValues(xWelMacPath, "WelCome");
                if (xResult.procResult)
                {
                    WelComePage.MenuVisibility = Convert.ToBoolean(GetRegistryValuesToObject((RegistryValueResult)xResult.procRegData));
                }
                else
                {
                    xResult = ProcRegistryValues(xWelMacPath, "WelCome", false, 1);
                }
                return WelComePage;
            }

        }
        public IMenuItem GetWelComeButton
        {
            get
            {
                var button = GetIMenuItem(false, Resources.Text_Welcome_string4,
                    Application.Current.Resources["StyleIntelOCButton"] as Style);
                // Get started hides the welcome page for good through OnWelComeGoClick.
                button.MenuCommand = new DelegateCommand<string>(OnWelComeGoClick);

                return button;
            }
        }


        public ObservableCollection<WelcomeContentMenuItem> GetWelcomeContent
        {
            get
            {
                // Two welcome panels, each an image with one description.
                return new ObservableCollection<WelcomeContentMenuItem>()
                {
                    new WelcomeContentMenuItem()
                    {
                        WelcomeImage=new MenuItem()
                        {
                            MenuImage="/IXVEVO.Omen.MacrosModule;component/Assets/welcom1.png",
                            MenuStyle=Application.Current.Resources["StyleWelComeImg"] as Style
                        },
                        WelcomeDescs=new ObservableCollection<IMenuItem>()
                        {
                            new MenuItem
                            {
                                MenuName=Resources.Text_Welcome_string2,
                                MenuStyle=GetBaseDescStyle(new Thickness(0,20,0,20),
                                Application.Current.Resources["WhiteColor"] as SolidColorBrush,
                                20,
                                TextAlignment.Center,
                                VerticalAlignment.Center,
                                HorizontalAlignment.Stretch)
                            }
                        }
                    },
                    new WelcomeContentMenuItem()
                    {
                        WelcomeImage=new MenuItem()
                        {
                            MenuImage="/IXVEVO.Omen.MacrosModule;component/Assets/welcom2.png",
                            MenuStyle=Application.Current.Resources["StyleWelComeImg"] as Style
                        },
                        WelcomeDescs=new ObservableCollection<IMenuItem>()
                        {
                            new MenuItem
                            {
                                MenuName=Resources.Text_Welcome_string3,
                                MenuStyle=GetBaseDescStyle(new Thickness(0,20,0,20),
                                Application.Current.Resources["WhiteColor"] as SolidColorBrush,
                                20,
                                TextAlignment.Center,
                                VerticalAlignment.Center,
                                HorizontalAlignment.Stretch)
                            }
                        }
                    }
                };
            }
        }

        public IMenuItem GetInputPanelMask
        {
            get
            {
                // Prompt mask over the key panel, shown while the editor has no keys.
                EditorPageInputPanelMask = GetIMenuItem(true, Resources.Text_Select_Record_to_start,
                    Application.Current.Resources["StyleDGMask"] as Style);

                return EditorPageInputPanelMask;
            }

        }


        public IMenuItem GetRecordDotItem
        {
            get
            {
                // Recording indicator, which SetEditorPageRecordBtnStatus shows only while
                // recording.
                return RecordDot = new MenuItem();
            }
        }
        #endregion
        #endregion
    }
}
