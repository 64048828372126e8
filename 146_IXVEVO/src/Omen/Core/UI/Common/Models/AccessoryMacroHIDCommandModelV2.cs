/*
 * Writes macro assignments, per-key default restores and an Omen-key remap to a plugged accessory
 * over HID, sending each call to a mouse, keyboard or general MCU helper according to the
 * accessory type. Every device operation first calls GetHandleIndex, which picks the first HWID
 * flagged true for the configured type in DeviceModel.AccessoryHWIDTable and opens it; a negative
 * index makes the operation return false. WriteAsync turns a UI AccessoryMacroItem into SDK
 * MacrokeyData through ToMacrokeyData and sends it with WriteMacrokeyDataImpl, or resets the key
 * when the item's GUID parses to Guid.Empty. For OmenGaming5V2Wired and OmenGaming7V2Pro, a
 * successful write or restore is followed by a store to flash; other types skip that step here.
 * The accessory type set at construction is the only state kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro;
using IXVEVO.Omen.Core.Model.Device.Models;
using System.Runtime.InteropServices;
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Macro.Enums;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.MacroItemHelper;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common;
using AccessoryType = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    /// <summary>
    /// Holds no device handle between calls: each public method and each per-key helper call
    /// reopens the device through GetHandleIndex.
    /// </summary>
    public class AccessoryMacroHIDCommandModelV2 : IAccessoryMacroHIDCommandModel
    {
        private static readonly string ClassName = typeof(AccessoryMacroHIDCommandModelV2).Name;
        private const uint MAPVK_VSC_TO_VK_EX = 0x03;
        /// <summary>
        /// Mode for MapVirtualKey that turns a virtual-key code into a scan code;
        /// WriteOmenKeyToDevice uses it for Scroll Lock.
        /// </summary>
        private const uint MAPVK_VK_TO_VSC = 0x00;

        /// <summary>
        /// Win32 MapVirtualKey from user32, which returns 0 when it has no translation for the
        /// code.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true, ThrowOnUnmappableChar = false, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern uint MapVirtualKey(uint uCode, uint uMapType);

        /// <summary>
        /// This initial value is always replaced by the constructor argument, whose own default is
        /// the same type.
        /// </summary>
        private AccessoryType _accessoryType = AccessoryType.OmenGaming5V2Wireless;
        public AccessoryMacroHIDCommandModelV2(AccessoryType type = AccessoryType.OmenGaming5V2Wireless)
        {
            _accessoryType = type;
        }

        /// <summary>
        /// Writes one macro item to every button listed in item.AppliedButtons, in list order, and
        /// returns true only if every button succeeded.
        /// </summary>
        public async Task<bool> WriteAsync(AccessoryMacroItem item)
        {
            bool res = false;
            if (item == null)
            {
                this.LogInfo($"{ClassName}::WriteAsync  input item == null , return", nameof(WriteAsync));
                return res;
            }
            Guid guid = Guid.Empty;
            // A null, empty or unparsable GUID string is rejected; only a string that parses to
            // Guid.Empty selects the reset-to-default path.
            if (string.IsNullOrEmpty(item.Guid) || !Guid.TryParse(item.Guid, out guid))
            {
                string guidText = (item.Guid == null) ? "N/A" : item.Guid.ToString();
                string name = (item.Name == null) ? string.Empty : item.Name;
                this.LogInfo($"{ClassName}::WriteAsync  invalid GUID : {guidText} with Name : {name}", nameof(WriteAsync));
                return res;
            }
            // Maps the UI button names to hardware index bytes for this accessory type; no
            // matching names gives an empty list and an early false.
            List<byte> apply = HardwareIndexHelper.ConverTargetFromEnum(_accessoryType, new List<string>(item.AppliedButtons));

            if (apply.Count == 0)
            {
                this.LogInfo($"{ClassName}::WriteAsync There is no item to set macro key.", nameof(WriteAsync));
                return res;
            }

            // This handle is not passed on, because SetKeyToDefault and WriteMacrokeyDataImpl each
            // open it again; the check only gives an early false when no device of this type is
            // found.
            if (await GetHandleIndex() < 0)
            {
                return res;
            }

            try
            {
                foreach (var target in apply)
                {
                    // res is set true at the start of each pass so the last successful button
                    // leaves it true. The first failure breaks the loop: with buttons A, B, C
                    // where B fails, A stays written, C is not touched and the method returns
                    // false.
                    res = true;
                    if (guid == Guid.Empty)
                    {
                        if (!await SetKeyToDefault(target))
                        {
                            res = false;
                            this.LogError($"{ClassName}::SetKeyToDefault [{(MacroKeyType)target}] Fail", nameof(WriteAsync));
                            break;
                        }
                    }
                    else
                    {
                        MacrokeyData data = null;
                        // The hardware index byte is cast straight to MacroKeyType, so the two
                        // numberings must agree.
                        data = ToMacrokeyData((MacroKeyType)target, item);
                        // A null result from ToMacrokeyData, meaning an unsupported MacroType,
                        // counts as a failure and sends nothing.
                        bool setMacroResult = data != null && await WriteMacrokeyDataImpl(data);
                        if (!setMacroResult)
                        {
                            res = false;
                            this.LogError($"{ClassName}::WriteMacrokeyDataImpl [{(MacroKeyType)target}] Fail", nameof(WriteAsync));
                            break;
                        }
                    }
                    // Waits 100 ms after each successful button before the next; failures break
                    // out before this delay.
                    await Task.Delay(100);
                }
            }
            catch (Exception exp)
            {
                // Any exception from conversion or a helper call ends the loop with a false
                // result.
                res = false;
                this.LogError($"{ClassName}::Assign macro fail [{item.Name}]", nameof(WriteAsync));
            }
            if (res)
            {
                this.LogInfo($"{ClassName}::Assign macro success [{item.Name}]", nameof(WriteAsync));
            }
            else
            {
                this.LogError($"{ClassName}::Assign macro fail [{item.Name}]", nameof(WriteAsync));
            }
            return res;
        }

        /// <summary>
        /// Writes one macro item to a single physical button, checked against
        /// MacroHardwareIndexTable for this accessory type before the device is opened.
        /// </summary>
        public async Task<bool> WriteAsync(AccessoryMacroItem item, AccessoryMacroPhysicalButton target)
        {
            bool res = false;
            if (item == null)
            {
                this.LogInfo($"{ClassName}::WriteAsync invalid macro object, object can't be null", nameof(WriteAsync));
                return res;
            }
            Guid guid = Guid.Empty;
            if (string.IsNullOrEmpty(item.Guid) || !Guid.TryParse(item.Guid, out guid))
            {
                string guidText = (item.Guid == null) ? "N/A" : item.Guid.ToString();
                this.LogError($"{ClassName}::WriteAsync invalid macro GUID : {guidText}", nameof(WriteAsync));
                return res;
            }

            if (!HardwareIndexHelper.MacroHardwareIndexTable[_accessoryType].ContainsKey(target))
            {
                this.LogError($"{ClassName}::WriteAsync invalid device target : {target.ToString()}", nameof(WriteAsync));
                return res;
            }

            if (await GetHandleIndex() < 0)
            {
                this.LogError($"{ClassName}::WriteAsync cannot open device handle", nameof(WriteAsync));
                return res;
            }

            // convertedTarget is the hardware index actually written; the log lines below cast the
            // UI button value, not this index, to MacroKeyType.
            var convertedTarget = HardwareIndexHelper.MacroHardwareIndexTable[_accessoryType][target];
            if (guid == Guid.Empty)
            {
                this.LogInfo($"{ClassName}::SetKeyToDefault [{(MacroKeyType)(byte)(int)target}]", nameof(WriteAsync));
                if (!await SetKeyToDefault(convertedTarget))
                {
                    this.LogError($"{ClassName}::SetKeyToDefault [{(MacroKeyType)(byte)(int)target}] Fail", nameof(WriteAsync));
                    return res;
                }
            }
            else
            {
                MacrokeyData data = null;
                data = ToMacrokeyData((MacroKeyType)convertedTarget, item);
                this.LogInfo($"{ClassName}::SetKey with macro [{guid.ToString()}]", nameof(WriteAsync));
                if (data == null || !await WriteMacrokeyDataImpl(data))
                {
                    this.LogError($"{ClassName}::WriteMacrokeyDataImpl [{(MacroKeyType)(byte)(int)target}] Fail", nameof(WriteAsync));
                    return res;
                }
            }
            // This overload has no try block, so exceptions from the helpers reach the caller
            // instead of becoming false.
            await Task.Delay(100);
            res = true;
            return res;
        }

        /// <summary>
        /// Only G5 and D1–D3 call a store helper. The other types return true without a device
        /// call, but the handle must still open, so an unplugged device gives false even for them.
        /// </summary>
        public async Task<bool> StoreMacroToFlash(byte target)
        {
            int hidIndex = await GetHandleIndex();
            if (hidIndex < 0)
            {
                return false;
            }

            bool res = false;
            switch (_accessoryType)
            {
                case AccessoryType.G5:
                    // The mouse helper takes the raw byte, while the general helper below takes it
                    // cast to MacroKeyType.
                    res = await McuMouseHelper.StoreMacroToFlash(hidIndex, target);
                    break;
                case AccessoryType.D1:
                case AccessoryType.D2:
                case AccessoryType.D3:
                    res = await McuGeneralHelper.StoreMacroToFlash(hidIndex, (MacroKeyType)target);
                    break;
                case AccessoryType.OmenGaming5V2Wireless:
                case AccessoryType.OmenGaming5V2Wired:
                case AccessoryType.OmenGaming7V2Pro:
                case AccessoryType.G4:
                    res = true;
                    break;
                case AccessoryType.None:
                default:
                    res = true; // No storing func for other device
                    break;
            }
            return res;
        }

        /// <summary>
        /// Returns the first HWID whose table value is true, in the table's enumeration order, or
        /// null if none is flagged. Indexing with a type missing from AccessoryHWIDTable throws
        /// KeyNotFoundException.
        /// </summary>
        private HWID GetHWID(AccessoryType type)
        {
            var table = DeviceModel.AccessoryHWIDTable[type];
            foreach (var item in table)
            {
                if (item.Value)
                {
                    return item.Key;
                }
            }
            return null;
        }

        private async Task<int> GetHandleIndex()
        {
            int hidIndex = -1;
            HWID plugedHWID = GetHWID(_accessoryType);
            if (plugedHWID == null)
            {
                this.LogInfo($"{ClassName}::GetHandleIndex No {_accessoryType} devices are plugged into the device.", nameof(GetHandleIndex));
                return hidIndex;
            }

            // PID and VID are hex strings parsed in base 16, for example "0A1B" gives 2587; a
            // non-hex string throws FormatException.
            int pidInt = System.Convert.ToInt32(plugedHWID.PID, 16);
            int vidInt = System.Convert.ToInt32(plugedHWID.VID, 16);

            //Get hid index
            switch (_accessoryType)
            {
                case AccessoryType.G4:
                case AccessoryType.G5:
                    hidIndex = await McuMouseHelper.OpenDevice(pidInt, vidInt, plugedHWID.InterfaceString);
                    break;
                case AccessoryType.OmenGaming5V2Wireless:
                case AccessoryType.OmenGaming5V2Wired:
                    hidIndex = await McuKeyboardHelper.OpenDevice(pidInt, vidInt, plugedHWID.InterfaceString);
                    break;
                case AccessoryType.OmenGaming7V2Pro:
                case AccessoryType.D1:
                case AccessoryType.D2:
                case AccessoryType.D3:
                    hidIndex = await McuGeneralHelper.OpenDevice(pidInt, vidInt, plugedHWID.InterfaceString);
                    break;
                // None and any unlisted type leave the index at -1, so callers treat them like a
                // missing device.
                case AccessoryType.None:
                default:
                    break;
            }
            if (hidIndex < 0)
            {
                this.LogInfo($"WriteAsync hidIndex < 0", nameof(GetHandleIndex));
            }

            return hidIndex;
        }

        /// <summary>
        /// Resets each listed key in order, with a 100 ms pause after each success, and stops at
        /// the first false. An empty list returns false.
        /// </summary>
        private async Task<bool> RestoreToDefault(int hidIndex, List<MacroKeyType> targetButtonCollection)
        {
            bool res = false;
            foreach (MacroKeyType target in targetButtonCollection)
            {
                try
                {
                    switch (_accessoryType)
                    {
                        case AccessoryType.OmenGaming5V2Wireless:
                            res = await McuKeyboardHelper.RestoreMacroToDefault(hidIndex, (byte)target);
                            break;
                        case AccessoryType.OmenGaming5V2Wired:
                            // The assignment inside the condition stores the restore result, and
                            // the flash store runs only when that restore succeeded, after which
                            // res becomes the store result.
                            if (res = await McuKeyboardHelper.RestoreMacroToDefault(hidIndex, (byte)target))
                            {
                                res = await McuKeyboardHelper.StoreMacroToFlash(hidIndex, (byte)target);
                            }
                            break;
                        case AccessoryType.G4:
                        case AccessoryType.G5:
                            res = await McuMouseHelper.RestoreMacroToDefault(hidIndex, (byte)target);
                            break;
                        case AccessoryType.D1:
                        case AccessoryType.D2:
                        case AccessoryType.D3:
                            res = await McuGeneralHelper.RestoreMacroToDefault(hidIndex, target);
                            break;
                        case AccessoryType.OmenGaming7V2Pro:
                            if (res = await McuGeneralHelper.RestoreMacroToDefault(hidIndex, target))
                            {
                                res = await McuGeneralHelper.StoreMacroToFlash(hidIndex, target);
                            }
                            break;
                        case AccessoryType.None:
                        default:
                            break;
                    }
                }
                catch (Exception exp)
                {
                    // An exception is logged locally and sent as an AppCenter event, but res keeps
                    // its earlier value. If the second of three keys throws after the first
                    // succeeded, res is still true, so the loop waits and goes on to the third.
                    this.LogError($"{ClassName}::RestoreToDefault Error with input {target} [{exp.ToString()}]", nameof(RestoreToDefault));
                    VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", $"RestoreToDefault: Error with input {target} [{exp.ToString()}]");
                }
                if (res)
                {
                    await Task.Delay(100);
                }
                else
                {
                    break;
                }
            }
            return res;
        }

        /// <summary>
        /// Sends already converted macro data to the device after reopening the handle. data.Type,
        /// set by ToMacrokeyData to the target key, also selects the flash slot for the two types
        /// that store afterwards.
        /// </summary>
        private async Task<bool> WriteMacrokeyDataImpl(MacrokeyData data)
        {
            bool res = false;
            int hidIndex = await GetHandleIndex();
            if (hidIndex < 0)
            {
                return res;
            }
            switch (_accessoryType)
            {
                case AccessoryType.OmenGaming5V2Wireless:
                    // The keyboard helper's store takes the key as a byte, while the general
                    // helper's store takes the MacroKeyType enum.
                    res = await McuKeyboardHelper.SetMarcoData(hidIndex, (MacrokeyData)data);
                    break;
                case AccessoryType.OmenGaming5V2Wired:
                    {
                        res = await McuKeyboardHelper.SetMarcoData(hidIndex, (MacrokeyData)data);
                        if (res)
                        {
                            res = await McuKeyboardHelper.StoreMacroToFlash(hidIndex, (byte)data.Type);
                        }
                    }
                    break;
                case AccessoryType.G4:
                case AccessoryType.G5:
                    res = await McuMouseHelper.SetMarcoData(hidIndex, (MacrokeyData)data);
                    break;
                case AccessoryType.D1:
                case AccessoryType.D2:
                case AccessoryType.D3:
                    res = await McuGeneralHelper.SetMarcoData(hidIndex, (MacrokeyData)data);
                    break;
                case AccessoryType.OmenGaming7V2Pro:
                    {
                        res = await McuGeneralHelper.SetMarcoData(hidIndex, (MacrokeyData)data);
                        if (res)
                        {
                            res = await McuGeneralHelper.StoreMacroToFlash(hidIndex, data.Type);
                        }
                    }
                    break;
                case AccessoryType.None:
                default:
                    break;
            }
            return res;
        }

        /// <summary>
        /// Builds the SDK object for a UI macro. The subclass depends on MacroType, the key list
        /// comes from ModifierKey, ShortcutKey or MultiKey, and Type, KeyCollection, NumberOfLoop
        /// and RepeatOption are set through dynamic on whichever subclass was created.
        /// </summary>
        private static MacrokeyData ToMacrokeyData(MacroKeyType type, AccessoryMacroItem uiData)
        {
            List<KeyInfo> keyInfo = new List<KeyInfo>();
            // Convert UI data into LH keyInfo list
            ObservableCollection<AccessoryMacroKey> iteratorTarget = null;
            MacrokeyData macroData = null;
            // Any MacroType not handled in this branch or the switch below leaves macroData null.
            // Null is then returned before the dynamic property writes, and both WriteAsync
            // overloads report false for it.
            if (uiData.MacroType == AccessoryMacroType.Launcher || uiData.MacroType == AccessoryMacroType.Text)
            {
                // For Launcher and Text the ModifierKey entries are converted below, but
                // KeyCollection is cleared again afterwards, so these macros are written with an
                // empty key list.
                iteratorTarget = uiData.ModifierKey;
                macroData = new AppTextData();
            }
            else
            {
                switch (uiData.MacroType)
                {
                    case AccessoryMacroType.DPI:
                        {
                            SniperData sniper = new SniperData();
                            // The DPI value from the UI is cast to uint for SniperData.DPINum.
                            sniper.DPINum = (uint)uiData.DPIValue;
                            macroData = sniper;
                        }
                        break;
                    case AccessoryMacroType.MediaKey:
                        {
                            MediaKeyData media = new MediaKeyData();
                            // The UI media key and mouse action values are cast straight to the
                            // SDK define-table enums, so their numbering must match.
                            media.MediaDefineTable = (ConsumerDefineTable)uiData.MediaKey;
                            macroData = media;
                        }
                        break;
                    case AccessoryMacroType.Mouse:
                        {
                            ReKeyData rekey = new ReKeyData();
                            rekey.MDefineTable = (MouseDefineTable)uiData.MouseAction;
                            macroData = rekey;
                        }
                        break;
                    case AccessoryMacroType.Keyboard:
                        {
                            ReKeyData rekey = new ReKeyData();
                            // A Keyboard macro carries its single key in ReKeyData.KeyInfo with a
                            // zero define table; iteratorTarget stays null, so KeyCollection
                            // becomes an empty list.
                            rekey.MDefineTable = 0;
                            rekey.KeyInfo = uiData.KeyboardAction;
                            macroData = rekey;
                        }
                        break;
                    case AccessoryMacroType.Shortcut:
                        iteratorTarget = uiData.ShortcutKey;
                        macroData = new MacrokeyData();
                        break;
                    case AccessoryMacroType.Multikey:
                        iteratorTarget = uiData.MultiKey;
                        macroData = new MacrokeyData();
                        break;
                    default:
                        break;
                }
            }

            // Each UI key becomes one KeyInfo with its delay, virtual key, type and scan code
            // copied over, keeping the UI order.
            if (iteratorTarget != null)
            {
                foreach (var key in iteratorTarget)
                {
                    KeyInfo info = new KeyInfo();
                    info.DelayTime = key.DelayTime;
                    info.VKey = (VirtualKey)key.VirtualKeyCode;
                    info.Type = (KeyInfoType)key.MacroKeyType;
                    info.ScanCode = key.ScanCode;
                    // A mouse-type target with a Type 0, zero-delay entry is sent with DelayTime
                    // 1; the same entry on a non-mouse target keeps 0.
                    if (type.IsMouseMarco() && info.Type == 0 && info.DelayTime == 0)
                    {
                        info.DelayTime = 1; //+ Workaround. Mouse should not overwrite by next command. 
                    }
                    keyInfo.Add(info);
                }
            }
            if (macroData == null)
            {
                return null;
            }
            ((dynamic)macroData).Type = type;
            ((dynamic)macroData).KeyCollection = keyInfo;
            ((dynamic)macroData).NumberOfLoop = uiData.NumberOfLoops;
            ((dynamic)macroData).RepeatOption = (uiData.MacroType == AccessoryMacroType.Assigned) ? AccessoryRepeatOptions.NoRepeat : uiData.RepeatOptions;

            // Runs after KeyCollection was assigned, so the keys converted from ModifierKey are
            // dropped for Text and Launcher.
            if (uiData.MacroType == AccessoryMacroType.Text || uiData.MacroType == AccessoryMacroType.Launcher)
            {
                ((dynamic)macroData).KeyCollection.Clear();
            }

            return macroData;
        }

        /// <summary>
        /// Maps the Omen key through the ReKey slot. OFF restores that slot, and any other option
        /// writes ReKeyData, which gets a Scroll Lock virtual key and scan code only for
        /// ScrollLock. Only OmenGaming5V2Wired and OmenGaming7V2Pro reach a helper, so every other
        /// type returns false after opening the handle.
        /// </summary>
        public async Task<bool> WriteOmenKeyToDevice(OmenKeyOptions option)
        {
            bool res = false;
            int hidIndex = await GetHandleIndex();
            if (hidIndex < 0)
            {
                this.LogInfo($"{ClassName}::WriteAsync hidIndex < 0", nameof(WriteOmenKeyToDevice));
                return res;
            }
            ReKeyData data = new ReKeyData();
            data.Type = MacroKeyType.ReKey;
            if (option == OmenKeyOptions.ScrollLock)
            {
                data.KeyInfo.VKey = (VirtualKey)VirtualKey.VK_SCROLL;
                // The scan code comes from the local Windows keyboard mapping through
                // MapVirtualKey, not from a fixed table.
                data.KeyInfo.ScanCode = MapVirtualKey((uint)VirtualKey.VK_SCROLL, MAPVK_VK_TO_VSC);
            }

            if (option == OmenKeyOptions.OFF)
            {
                switch (_accessoryType)
                {
                    case AccessoryType.OmenGaming5V2Wired:
                        res = await McuKeyboardHelper.RestoreMacroToDefault(hidIndex, (byte)data.Type);
                        break;
                    case AccessoryType.OmenGaming7V2Pro:
                        res = await McuGeneralHelper.RestoreMacroToDefault(hidIndex, data.Type);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (_accessoryType)
                {
                    case AccessoryType.OmenGaming5V2Wired:
                        res = await McuKeyboardHelper.SetMarcoData(hidIndex, (MacrokeyData)data);
                        break;
                    case AccessoryType.OmenGaming7V2Pro:
                        res = await McuGeneralHelper.SetMarcoData(hidIndex, (MacrokeyData)data);
                        break;
                    default:
                        break;
                }
            }
            // The flash store runs after both the restore and the write branch, and its result
            // replaces res, so for these two types the return value reflects only the store step.
            switch (_accessoryType)
            {
                case AccessoryType.OmenGaming5V2Wired:
                    res = await McuKeyboardHelper.StoreMacroToFlash(hidIndex, (byte)data.Type);
                    break;
                case AccessoryType.OmenGaming7V2Pro:
                    res = await McuGeneralHelper.StoreMacroToFlash(hidIndex, data.Type);
                    break;
                default:
                    break;
            }
            return res;
        }

        /// <summary>
        /// For OmenGaming5V2Wired and OmenGaming7V2Pro this returns false without a device call,
        /// because WriteOmenKeyToDevice already stores to flash for exactly these two types. Every
        /// other type, None included, opens the handle and stores the ReKey slot through the
        /// general helper.
        /// </summary>
        public async Task<bool> StoreOmenKeyToFlash()
        {
            bool res = false;
            switch (_accessoryType)
            {
                case AccessoryType.OmenGaming5V2Wired:
                case AccessoryType.OmenGaming7V2Pro:
                    break;
                default:
                    int hidIndex = await GetHandleIndex();
                    if (hidIndex < 0)
                    {
                        this.LogInfo($"{ClassName}::WriteAsync hidIndex < 0", nameof(StoreOmenKeyToFlash));
                        return res;
                    }
                    res = await McuGeneralHelper.StoreMacroToFlash(hidIndex, MacroKeyType.ReKey);
                    break;
            }
            return res;
        }

        /// <summary>
        /// Restores one hardware key to its default. It is called per button by both WriteAsync
        /// overloads when the GUID is Guid.Empty, and it reopens the handle itself.
        /// </summary>
        public async Task<bool> SetKeyToDefault(byte target)
        {
            bool res = false;
            int hidIndex = await GetHandleIndex();
            if (hidIndex < 0)
            {
                return false;
            }

            switch (_accessoryType)
            {
                // The Wired keyboard and OmenGaming7V2Pro persist the restore to flash only when
                // it succeeded; other types just restore.
                case AccessoryType.OmenGaming5V2Wired:
                    if (res = await McuKeyboardHelper.RestoreMacroToDefault(hidIndex, target))
                    {
                        res = await McuKeyboardHelper.StoreMacroToFlash(hidIndex, target);
                    }
                    break;
                case AccessoryType.OmenGaming5V2Wireless:
                    res = await McuKeyboardHelper.RestoreMacroToDefault(hidIndex, target);
                    break;
                case AccessoryType.G4:
                case AccessoryType.G5:
                    res = await McuMouseHelper.RestoreMacroToDefault(hidIndex, target);
                    break;
                case AccessoryType.D1:
                case AccessoryType.D2:
                case AccessoryType.D3:
                    res = await McuGeneralHelper.RestoreMacroToDefault(hidIndex, (MacroKeyType)target);
                    break;
                case AccessoryType.OmenGaming7V2Pro:
                    if (res = await McuGeneralHelper.RestoreMacroToDefault(hidIndex, (MacroKeyType)target))
                    {
                        res = await McuGeneralHelper.StoreMacroToFlash(hidIndex, (MacroKeyType)target);
                    }
                    break;
                case AccessoryType.None:
                default:
                    break;
            }
            return res;
        }

        /// <summary>
        /// Resets every macro key on the device. Most types use a restore-all helper, and None or
        /// unlisted types return false after the handle opens.
        /// </summary>
        public async Task<bool> RestoreDeviceToDefault()
        {
            int hidIndex = await GetHandleIndex();
            if (hidIndex < 0)
            {
                return false;
            }

            bool res = false;
            switch (_accessoryType)
            {
                case AccessoryType.OmenGaming5V2Wired:
                    res = await McuKeyboardHelper.RestoreAllMacroToDefault(hidIndex);
                    break;
                case AccessoryType.OmenGaming5V2Wireless:
                    // The wireless keyboard has no restore-all call here, so keys 1 to 5 are
                    // restored one by one. The non-short-circuit &= still runs all five calls
                    // after a failure and returns false if any of them failed.
                    var resTemp = await McuKeyboardHelper.RestoreMacroToDefault(hidIndex, (byte)1);
                    res = resTemp;
                    res &= await McuKeyboardHelper.RestoreMacroToDefault(hidIndex, (byte)2);
                    res &= await McuKeyboardHelper.RestoreMacroToDefault(hidIndex, (byte)3);
                    res &= await McuKeyboardHelper.RestoreMacroToDefault(hidIndex, (byte)4);
                    res &= await McuKeyboardHelper.RestoreMacroToDefault(hidIndex, (byte)5);
                    break;
                case AccessoryType.G4:
                case AccessoryType.G5:
                    res = await McuMouseHelper.RestoreAllMacroToDefault(hidIndex);
                    break;
                case AccessoryType.OmenGaming7V2Pro:
                    res = await McuGeneralHelper.RestoreAllMacroToDefault(hidIndex);
                    break;

                case AccessoryType.D1:
                case AccessoryType.D2:
                case AccessoryType.D3:
                    res = await McuGeneralHelper.RestoreAllMacroToDefault(hidIndex);
                    break;
                case AccessoryType.None:
                default:
                    break;
            }
            return res;
        }

    }
}
