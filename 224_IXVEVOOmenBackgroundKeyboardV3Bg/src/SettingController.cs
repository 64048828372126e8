/*
 * Keeps two keyboard toggles, game mode and key encryption, in step between the device and
 * storage. KeyPressedAutoReport saves the state the keyboard reports for either toggle, whatever
 * the device type. ResetSettings reads the stored state, or the factory value if nothing is
 * stored, for each toggle this type supports. It then sends all of them to the device in one
 * write. Both support lists name only Keyboard_Winston, so for other types the reset writes
 * nothing.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryBg;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Enums;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessorySettings.Keyboard;
using IXVEVO.Omen.Core.UI.Common.Models.AccessorySetting.Keyboard;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Enum = System.Enum;

#nullable disable
namespace IXVEVO.Omen.Background.KeyboardV3Bg;

public class SettingController
{
    /// <summary>
    /// Types that get the Windows-key toggle on reset; a type missing here counts as unsupported.
    /// </summary>
    private static readonly Dictionary<AccessoryType, bool> gameModeSupportList = new Dictionary<AccessoryType, bool>()
    {
      {
        AccessoryType.Keyboard_Winston,
        true
      }
    };
    /// <summary>
    /// Types that get the key-encryption toggle on reset; a type missing here counts as
    /// unsupported.
    /// </summary>
    private static readonly Dictionary<AccessoryType, bool> keyEncryptionSupportList = new Dictionary<AccessoryType, bool>()
    {
      {
        AccessoryType.Keyboard_Winston,
        true
      }
    };
    private LockCount _lockCount;
    private AccessoryType _type;
    private SettingStorageModel _storage;
    /// <summary>
    /// Sends the collected toggle map to the device in a single write.
    /// </summary>
    private DeviceSettingHelper _hidHelper;

    public SettingController(LockCount lockCount, AccessoryType type, bool supportProfile)
    {
        _lockCount = lockCount;
        _type = type;
        _storage = new SettingStorageModel(type);
        _hidHelper = new DeviceSettingHelper(type);
    }

    public void KeyPressedAutoReport(ButtonPressedInfoReport report)
    {
        try
        {
            switch (report.ButtonNumber)
            {
                case ButtonPressedType.WIN_LOGO_KEY:
                    // ButtonStatus 0 is stored as GameMode On.
                    _storage.SaveFeaturesStateValue(SettingTypes.GameMode, report.ButtonStatus == 0 ? OnOffSwitch.On : OnOffSwitch.Off);
                    break;
                case ButtonPressedType.WIRELESS_ENCRYPTION:
                    // The opposite of the case above: ButtonStatus 0 is stored as KeyEncryption
                    // Off.
                    _storage.SaveFeaturesStateValue(SettingTypes.KeyEncryption, report.ButtonStatus == 0 ? OnOffSwitch.Off : OnOffSwitch.On);
                    break;
            }
        }
        catch (Exception ex)
        {
            // The error is logged and also sent as an event; nothing is rethrown to the caller.
            this.LogError($"[KeyboardV3Bg] {"SettingController"} - {nameof(KeyPressedAutoReport)} - Catch exception: " + ex.ToString());
            VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"[KeyboardV3Bg] {"SettingController"} - {nameof(KeyPressedAutoReport)} - Catch exception: " + ex.Message);
        }
    }

    public async Task<bool> ResetSettings()
    {
        try
        {
            // Any exception, such as an unparsable stored value, becomes a false result.
            return await ResetKeyboardKeyStatus() ;
        }
        catch (Exception ex)
        {
            this.LogError($"[KeyboardV3Bg] {"SettingController"} - {nameof(ResetSettings)} - Catch exception: " + ex.ToString());
            return false;
        }
    }

    private async Task<bool> ResetKeyboardKeyStatus()
    {
        bool flag = true;
        // Collects only the toggles this type supports, so one device write covers all of them.
        Dictionary<KeyboardStatusType, CommonToggleEnum> toggleEnumMap = new Dictionary<KeyboardStatusType, CommonToggleEnum>();
        string str = null;
        if (SettingController.keyEncryptionSupportList.ContainsKey(_type) && SettingController.keyEncryptionSupportList[_type])
        {
            OnOffSwitch onOffSwitch = FactorySettings.KeyEncryption[_type];
            str = _storage.GetFeaturesStateValue(SettingTypes.KeyEncryption);
            // A stored string must parse as an `OnOffSwitch` name or number, or Enum.Parse throws
            // and ResetSettings returns false.
            if (str != null)
                onOffSwitch = (OnOffSwitch)Enum.Parse(typeof(OnOffSwitch), str);
            // A direct mapping: stored On is written as ON.
            toggleEnumMap.Add(KeyboardStatusType.KeyEncryptionStatus, onOffSwitch == OnOffSwitch.On ? CommonToggleEnum.ON : CommonToggleEnum.OFF);
        }
        if (SettingController.gameModeSupportList.ContainsKey(_type) && SettingController.gameModeSupportList[_type])
        {
            OnOffSwitch onOffSwitch = FactorySettings.GameMode[_type];
            str = _storage.GetFeaturesStateValue(SettingTypes.GameMode);
            if (str != null)
                onOffSwitch = (OnOffSwitch)Enum.Parse(typeof(OnOffSwitch), str);
            // An inverted mapping: stored game mode On is written as WindowsKeyStatus OFF, and Off
            // as ON.
            toggleEnumMap.Add(KeyboardStatusType.WindowsKeyStatus, onOffSwitch == OnOffSwitch.On ? CommonToggleEnum.OFF : CommonToggleEnum.ON);
        }
        // When no toggle is supported the device is left untouched and the result stays true.
        if (toggleEnumMap.Count > 0)
        {
            this.LogInfo($"[KeyboardV3Bg] {"SettingController"} - Need call WriteKeyboardKeyToDevice");
            flag = await _hidHelper.WriteKeyboardKeyToDevice(toggleEnumMap);
        }
        return flag;
    }
}
