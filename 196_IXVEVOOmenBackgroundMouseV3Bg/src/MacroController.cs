/*
 * Rewrites every programmable button of one mouse model to match the stored macro assignments, and
 * plays software macros when the device reports a button press. Both paths reload the
 * applied-button table first, so assignments changed elsewhere take effect without a restart.
 * ResetMacro checks the shared LockCount before each button so a newer reset can cut it short;
 * KeyPressedAutoReport does not consult that count.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryBg;
using IXVEVO.Omen.Core.UI.Common.Consts;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.MacroItemHelper;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.SoftwareMacro;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Background.MouseV3Bg;

public class MacroController
{
    /// <summary>
    /// Translate the button number carried in a press report into that model's physical button;
    /// numbers absent from the table are ignored.
    /// </summary>
    private static readonly Dictionary<byte, AccessoryMacroPhysicalButton> PhysicalButtonMap_Daffy2 = new Dictionary<byte, AccessoryMacroPhysicalButton> {
        {0x01, AccessoryMacroPhysicalButton.Mouse_Daffy2_M1 },
        {0x02, AccessoryMacroPhysicalButton.Mouse_Daffy2_M2 },
        {0x03, AccessoryMacroPhysicalButton.Mouse_Daffy2_M3 },
        {0x06, AccessoryMacroPhysicalButton.Mouse_Daffy2_M4 },
        {0x05, AccessoryMacroPhysicalButton.Mouse_Daffy2_M5 },
        {0x04, AccessoryMacroPhysicalButton.Mouse_Daffy2_M6 }
    };
    private static readonly Dictionary<byte, AccessoryMacroPhysicalButton> PhysicalButtonMap_Drake2 = new Dictionary<byte, AccessoryMacroPhysicalButton> {
        { 0x01,AccessoryMacroPhysicalButton.Mouse_Drake2_M1 },
        { 0x02,AccessoryMacroPhysicalButton.Mouse_Drake2_M2 },
        { 0x03,AccessoryMacroPhysicalButton.Mouse_Drake2_M3 },
        { 0x06,AccessoryMacroPhysicalButton.Mouse_Drake2_M4 },
        { 0x05,AccessoryMacroPhysicalButton.Mouse_Drake2_M5 },
        { 0x04,AccessoryMacroPhysicalButton.Mouse_Drake2_M6 }
    };
    private static readonly Dictionary<byte, AccessoryMacroPhysicalButton> PhysicalButtonMap_Jolteon = new Dictionary<byte, AccessoryMacroPhysicalButton> {
        {0x01, AccessoryMacroPhysicalButton.Mouse_Jolteon_M1 },
        {0x02, AccessoryMacroPhysicalButton.Mouse_Jolteon_M2 },
        {0x03, AccessoryMacroPhysicalButton.Mouse_Jolteon_M3 },
        {0x06, AccessoryMacroPhysicalButton.Mouse_Jolteon_M4 },
        {0x05, AccessoryMacroPhysicalButton.Mouse_Jolteon_M5 },
        {0x04, AccessoryMacroPhysicalButton.Mouse_Jolteon_M6 }
    };

    /// <summary>
    /// Shared with the other controllers of the same model; a count above 1 means another reset is
    /// waiting.
    /// </summary>
    protected LockCount _lockCount;

    private IAccessoryMacroItemStorageModel _storageModel;

    private AccessoryType _type;

    private AccessoryMacroHIDCommandModelV2 _macroModel;

    /// <summary>
    /// Buttons ResetMacro walks; it and _physicalButtonMap stay null for types outside the
    /// constructor's switch.
    /// </summary>
    private List<AccessoryMacroPhysicalButton> _allButtonCollection;

    private Dictionary<byte, AccessoryMacroPhysicalButton> _physicalButtonMap;

    public MacroController(LockCount lockCount, AccessoryType type, bool supportProfile)
    {
        _lockCount = lockCount;
        _type = type;

        // Both storage models use the same key; the profile-aware one is chosen only when
        // supportProfile is set.
        if (supportProfile)
            _storageModel = new AccessoryMacroItemStorageModel("AccMacrosV2", type);
        else
            _storageModel = new AccessoryMacroItemStorageWithoutProfileModel("AccMacrosV2", type);
        _macroModel = new AccessoryMacroHIDCommandModelV2(type);


        switch (type)
        {
            case AccessoryType.Daffy2:
                _allButtonCollection = AccessoryMacroConsts.AllButtonCollection_Daffy2;
                _physicalButtonMap = PhysicalButtonMap_Daffy2;
                break;
            case AccessoryType.Drake2:
                _allButtonCollection = AccessoryMacroConsts.AllButtonCollection_Drake2;
                _physicalButtonMap = PhysicalButtonMap_Drake2;
                break;
            case AccessoryType.Jolteon:
                _allButtonCollection = AccessoryMacroConsts.AllButtonCollection_Jolteon;
                _physicalButtonMap = PhysicalButtonMap_Jolteon;
                break;
        }
    }

    /// <summary>
    /// Every button gets either its assigned macro or the hardware default, so buttons missing from
    /// the applied table are returned to default on the device. A failed lookup or write sets the
    /// result to false but the loop continues; only a pending newer reset stops it early, returning
    /// false.
    /// </summary>
    public async Task<bool> ResetMacro()
    {
        var result = true;
        _storageModel.AppliedButtonHelper.ReloadAppliedTable();
        var table = _storageModel.AppliedButtonHelper.GetAppliedButtonsByDevice(_type);
        foreach (var button in _allButtonCollection)
        {
            if (_lockCount.GetCount() > 1)
            {
                this.LogError($"[MouseV3Bg] MacroController - new profile change incoming, cancel current task...");
                return false;
            }
            if (table.ContainsKey(button))
            {
                string guid = table[button];
                AccessoryMacroItem querryResult = null;
                // Short-circuit: WriteAsync runs only when the GUID resolves to a stored macro
                // item.
                if (!_storageModel.GetMacroItemByGUID(guid, out querryResult) || !await _macroModel.WriteAsync(querryResult, button))
                {
                    this.LogInfo($"[MouseV3Bg] MacroController - ResetMacro - Write macro failed");
                    result = false;
                }
            }
            else
            {
                // Unassigned buttons reach their hardware index through a table keyed first by
                // type, then by button.
                var index = HardwareIndexHelper.MacroHardwareIndexTable[_type][button];
                if (!await _macroModel.SetKeyToDefault(index))
                {
                    this.LogInfo($"[MouseV3Bg] MacroController - ResetMacro - Write macro failed");
                    result = false;
                }
            }
        }
        return result;
    }

    public void KeyPressedAutoReport(object msg)
    {
        // ButtonNumber is narrowed to a byte to match the map keys.
        byte buttonNumber = (byte)(msg as ButtonPressedInfoReport).ButtonNumber;
        try
        {
            _storageModel.AppliedButtonHelper.ReloadAppliedTable();
            var table = _storageModel.AppliedButtonHelper.GetAppliedButtonsByDevice(_type);

            // Presses of buttons with no map entry or no applied macro do nothing.
            if (_physicalButtonMap.ContainsKey(buttonNumber))
            {
                AccessoryMacroPhysicalButton physicalButton = _physicalButtonMap[buttonNumber];
                if (table.ContainsKey(physicalButton))
                {
                    AccessoryMacroItem querryResult = null;
                    string guid = table[physicalButton];
                    // A GUID that no longer resolves is logged along with the GUID, and the press
                    // is dropped.
                    if (!_storageModel.GetMacroItemByGUID(guid, out querryResult))
                    {
                        this.LogError($"[{_type}] {nameof(MacroController)} - {nameof(KeyPressedAutoReport)} - {"Query macro fail;"}");
                        this.LogError($"[{_type}] {nameof(MacroController)} - {nameof(KeyPressedAutoReport)} - macro guid: {guid};");
                        return;
                    }

                    // A null from the factory is skipped.
                    IMacro macro = MacroFactory.CreateMacro(querryResult);
                    if (macro is not null)
                        macro.run();
                }
            }
        }
        catch { }
    }
}
