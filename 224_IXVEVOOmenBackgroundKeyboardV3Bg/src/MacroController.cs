/*
 * Keeps a keyboard's macro buttons in step with the stored button assignments, and runs a macro
 * when the device reports a button press. The constructor picks a per-model button list, a
 * report-to-button map and a special key number. ResetMacro walks the button list, writing each
 * assigned macro or restoring the button's default, then writes the stored `OmenKeyOptions` value.
 * KeyPressedAutoReport turns a reported press into the assigned macro and runs it, or opens a URI
 * for the special key. Both reload the applied-button table first so they see the latest
 * assignments, and a shared `LockCount` lets ResetMacro stop early when another profile change is
 * waiting.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryBg;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro;
using IXVEVO.Omen.Core.UI.Common.Consts;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.MacroItemHelper;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.SoftwareMacro;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Background.KeyboardV3Bg;

public class MacroController
{
    /// <summary>
    /// Shared counter: a count above 1 makes ResetMacro stop before its next device write and
    /// return false.
    /// </summary>
    private LockCount _lockCount;
    private IAccessoryMacroItemStorageModel _storageModel;
    private AccessoryType _type;
    private AccessoryMacroHIDCommandModelV2 _macroModel;
    /// <summary>
    /// Buttons that ResetMacro visits in order; only Keyboard_Woody2 and Keyboard_Winston set it in
    /// the constructor.
    /// </summary>
    private List<AccessoryMacroPhysicalButton> _allButtonCollection;
    /// <summary>
    /// Resolves the button number in a press report to the physical button used as the key in the
    /// applied-button table.
    /// </summary>
    private Dictionary<ButtonPressedType, AccessoryMacroPhysicalButton> _physicalButtonMap;
    /// <summary>
    /// Report button number that opens the URI instead of running a macro: 32 on Winston and 0 on
    /// Woody2, where 0 falls outside the 1 to 5 macro map.
    /// </summary>
    private byte _omenKeyButtonNumber;
    private static readonly Dictionary<ButtonPressedType, AccessoryMacroPhysicalButton> physicalButtonMap_Winston = new Dictionary<ButtonPressedType, AccessoryMacroPhysicalButton>
    {
        {
            ButtonPressedType.MACRO_BUTTON01,
            AccessoryMacroPhysicalButton.Keyboard_Winston_P1
        },
        {
            ButtonPressedType.MACRO_BUTTON02,
            AccessoryMacroPhysicalButton.Keyboard_Winston_P2
        },
        {
            ButtonPressedType.MACRO_BUTTON03,
            AccessoryMacroPhysicalButton.Keyboard_Winston_P3
        },
        {
            ButtonPressedType.MACRO_BUTTON04,
            AccessoryMacroPhysicalButton.Keyboard_Winston_P4
        },
        {
            ButtonPressedType.MACRO_BUTTON05,
            AccessoryMacroPhysicalButton.Keyboard_Winston_P5
        }
    };
    /// <summary>
    /// Same five-entry shape as the Winston map, but keyed by the raw report values 1 to 5.
    /// </summary>
    private static readonly Dictionary<ButtonPressedType, AccessoryMacroPhysicalButton> physicalButtonMap_Woody2 = new Dictionary<ButtonPressedType, AccessoryMacroPhysicalButton>
    {
        {
            (ButtonPressedType)0x01,
            AccessoryMacroPhysicalButton.Keyboard_Woody2_M1
        },
        {
            (ButtonPressedType)0x02,
            AccessoryMacroPhysicalButton.Keyboard_Woody2_M2
        },
        {
            (ButtonPressedType)0x03,
            AccessoryMacroPhysicalButton.Keyboard_Woody2_M3
        },
        {
            (ButtonPressedType)0x04,
            AccessoryMacroPhysicalButton.Keyboard_Woody2_M4
        },
        {
            (ButtonPressedType)0x05,
            AccessoryMacroPhysicalButton.Keyboard_Woody2_M5
        }
    };
    /// <summary>
    /// Types for which ResetMacro also writes the `OmenKeyOptions` setting; a type missing here
    /// counts as unsupported.
    /// </summary>
    private static readonly Dictionary<AccessoryType, bool> omenKeySupportList = new Dictionary<AccessoryType, bool>
    {
        { AccessoryType.Keyboard_Winston, true },
        { AccessoryType.Keyboard_Woody2, true }
    };

    /// <summary>
    /// supportProfile only picks the storage model class; both models use the same "AccMacrosV2"
    /// name and this device type.
    /// </summary>
    public MacroController(LockCount lockCount, AccessoryType type, bool supportProfile)
    {
        _lockCount = lockCount;
        _type = type;
        if (supportProfile)
            _storageModel = new Core.UI.Common.Models.AccessoryMacroItemStorageModel("AccMacrosV2", type);
        else
            _storageModel = new AccessoryMacroItemStorageWithoutProfileModel("AccMacrosV2", type);
        _macroModel = new AccessoryMacroHIDCommandModelV2(type);
        switch (type)
        {
            case AccessoryType.Keyboard_Woody2:
                _allButtonCollection = AccessoryMacroConsts.AllButtonCollection_Woody2;
                _physicalButtonMap = MacroController.physicalButtonMap_Woody2;
                _omenKeyButtonNumber = 0;
                break;
            case AccessoryType.Keyboard_Winston:
                _allButtonCollection = AccessoryMacroConsts.AllButtonCollection_Winston;
                _physicalButtonMap = MacroController.physicalButtonMap_Winston;
                _omenKeyButtonNumber = 32;
                break;
        }
    }

    public async Task<bool> ResetMacro()
    {
        bool result = true;
        // Reloaded on every call so that assignments saved since the last reset are picked up.
        _storageModel.AppliedButtonHelper.ReloadAppliedTable();
        Dictionary<AccessoryMacroPhysicalButton, string> appliedButtons = _storageModel.AppliedButtonHelper.GetAppliedButtonsByDevice(_type);
        foreach (AccessoryMacroPhysicalButton button in _allButtonCollection)
        {
            // Checked before each button, so a newer request can abort partway; buttons already
            // written keep their new state and the method returns false.
            if (_lockCount.GetCount() > 1)
            {
                this.LogError("[KeyboardV3Bg] MacroController - new profile change incoming, cancel current task...");
                return false;
            }
            if (appliedButtons.ContainsKey(button))
            {
                string macroGUID = appliedButtons[button];
                AccessoryMacroItem macroItem = null;
                // changeStatus true means failure: either the GUID has no stored macro, in which
                // case the write is skipped, or the write returned false.
                bool changeStatus = !_storageModel.GetMacroItemByGUID(macroGUID, out macroItem);
                if (!changeStatus)
                    changeStatus = !await _macroModel.WriteAsync(macroItem, button);
                // A single failed button only clears the result; the loop still visits the
                // remaining buttons.
                if (changeStatus)
                {
                    this.LogInfo("[KeyboardV3Bg] MacroController - ResetMacro - Write macro failed");
                    result = false;
                }
            }
            else
            {
                // Buttons with no assignment are returned to their default through their hardware
                // index for this device type.
                byte buttonNumber = HardwareIndexHelper.MacroHardwareIndexTable[_type][button];
                if (!await _macroModel.SetKeyToDefault(buttonNumber))
                {
                    this.LogInfo("[KeyboardV3Bg] MacroController - ResetMacro - Write macro failed");
                    result = false;
                }
            }
        }
        // The cancellation check is repeated here so that a waiting request also skips this last
        // device write.
        if (MacroController.omenKeySupportList.ContainsKey(_type) && MacroController.omenKeySupportList[_type])
        {
            if (_lockCount.GetCount() > 1)
            {
                this.LogError("[KeyboardV3Bg] MacroController - new profile change incoming, cancel current task...");
                return false;
            }
            // The factory value is used when nothing is stored; a stored string must parse as an
            // `OmenKeyOptions` name or number, or Enum.Parse throws out of this method.
            OmenKeyOptions setting = FactorySettings.OmenKeyOption[_type];
            string str = _storageModel.GetFeaturesStateValue(MacroSettings.OmenKey);
            if (str != null)
                setting = (OmenKeyOptions)Enum.Parse(typeof(OmenKeyOptions), str);
            if (!await _macroModel.WriteOmenKeyToDevice(setting))
                result = false;
        }
        // True only when every write succeeded and no cancellation happened.
        return result;
    }

    /// <summary>
    /// Any exception inside is caught and dropped, so a press report never fails its caller.
    /// </summary>
    public void KeyPressedAutoReport(ButtonPressedInfoReport report)
    {
        this.LogInfo($"[KeyboardV3Bg] {"MacroController"}.{nameof(KeyPressedAutoReport)}: Called");
        ButtonPressedType buttonNumber = report.ButtonNumber;
        try
        {
            _storageModel.AppliedButtonHelper.ReloadAppliedTable();
            Dictionary<AccessoryMacroPhysicalButton, string> appliedButtons = _storageModel.AppliedButtonHelper.GetAppliedButtonsByDevice(_type);
            // The report's enum is compared as an int, so on Winston a report for button 32 opens
            // the URI and runs no macro.
            if ((int)buttonNumber == _omenKeyButtonNumber)
            {
                string fileName = "omencommandcenter:";
                // UseShellExecute lets the shell hand the URI scheme in fileName to its registered
                // handler; Process.Start can return null, which the branch below logs.
                Process commandCenterProcess = Process.Start(new ProcessStartInfo()
                {
                    UseShellExecute = true,
                    FileName = fileName
                });
                if (commandCenterProcess != null)
                    this.LogInfo($"[KeyboardV3Bg] {"MacroController"}.{nameof(KeyPressedAutoReport)}: Succeeded to launch OMCC PID={commandCenterProcess.Id.ToString()}");
                else
                    this.LogInfo($"[KeyboardV3Bg] {"MacroController"}.{nameof(KeyPressedAutoReport)}: Failed to launch OMCC");
            }
            else
            {
                // Presses outside this model's map, or on a button with no assigned macro, are
                // ignored.
                if (!_physicalButtonMap.ContainsKey(buttonNumber))
                    return;
                AccessoryMacroPhysicalButton button = _physicalButtonMap[buttonNumber];
                if (!appliedButtons.ContainsKey(button))
                    return;
                AccessoryMacroItem macroItem = null;
                string str = appliedButtons[button];
                // A GUID with no stored macro is logged and nothing runs.
                if (!_storageModel.GetMacroItemByGUID(str, out macroItem))
                {
                    this.LogError($"[{_type.ToString()}] {"MacroController"} - {nameof(KeyPressedAutoReport)} - Query macro fail;");
                    this.LogError($"[{_type.ToString()}] {"MacroController"} - {nameof(KeyPressedAutoReport)} - macro guid: {str};");
                }
                else
                {
                    // CreateMacro may return null, in which case nothing runs.
                    MacroFactory.CreateMacro(macroItem)?.run(false);
                }
            }
        }
        catch
        {
        }
    }
}
