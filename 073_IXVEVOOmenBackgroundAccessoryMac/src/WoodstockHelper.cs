/*
 * Runs software macros for five programmable keys on the Woodstock keyboard and rewrites the
 * macros held on those keys. The keyboard reports such a key as F24, so the key-up handler asks
 * the device through the HSA lighting client which key fired. It runs the macro bound to that key
 * and clears the pending result on the device. ResetWoodstockMacros, called on connect, startup
 * and profile change, restores the device to defaults and writes each bound macro to its key with
 * retries. Bindings are reloaded from storage on every use, and two separate locks serialize key
 * handling and resets.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using IXVEVO.Omen.AccessoryKeyboardLightingModule.Models;
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.SoftwareMacro;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.Background.AccessoryMacroBg
{

    public class WoodstockHelper
    {
        #region Registry Key
        private const string KeyMarcoPath = @"AccMacros";

        /// <summary>
        /// Serializes resets, so two callers such as a connect and a profile change never rewrite
        /// the keys at the same time.
        /// </summary>
        private static readonly object locker = new object();
        /// <summary>
        /// A single client is shared by every device query and every result clear in the key
        /// handler.
        /// </summary>
        private static readonly McuKBLightingHSAClient _hsaClient = new McuKBLightingHSAClient();
        #endregion Registry Key
        /// <summary>
        /// Interface string passed with PID and VID on every device call to select the keyboard's
        /// interface.
        /// </summary>
        public const string keyboardCompareString = "mi_02";
        private const AccessoryEnums.AccessoryType WOODSTOCK = AccessoryEnums.AccessoryType.Keyboard_Woodstock;
        /// <summary>
        /// Event bytes the device reports for the five programmable keys; KeyUpEventHandler indexes
        /// this only after its switch has matched one of these five bytes, so the lookup cannot
        /// miss.
        /// </summary>
        private static readonly Dictionary<byte, AccessoryMacroPhysicalButton> WoodstockMouseCodeTable = new Dictionary<byte, AccessoryMacroPhysicalButton>()
        {
            { 0x10, AccessoryMacroPhysicalButton.Keyboard_Woodstock_P1 },
            { 0x11, AccessoryMacroPhysicalButton.Keyboard_Woodstock_P2 },
            { 0x12, AccessoryMacroPhysicalButton.Keyboard_Woodstock_P3 },
            { 0x13, AccessoryMacroPhysicalButton.Keyboard_Woodstock_P4 },
            { 0x14, AccessoryMacroPhysicalButton.Keyboard_Woodstock_P5 },
        };
        private static int keyboardPid = 0x1F41;//magnetic spitfire 8001	
        private static int keyboardVid = 0x3F0;//vendor 1008
        public static bool IsWoodstockAttached
        {
            get
            {
                return DeviceModel.Instance.IsAccessoryAttached(WOODSTOCK);
            }
        }

        private static readonly object macroLock = new object();
        /// <summary>
        /// Profile-aware macro store over AccMacros, supplying the key-to-GUID bindings and
        /// single-item lookup by GUID.
        /// </summary>
        private static readonly IAccessoryMacroItemStorageModel _storageModel = new AccessoryMacroItemStorageModel(KeyMarcoPath, AccessoryEnums.AccessoryType.Keyboard_Woodstock);
        private static readonly string ClassName = nameof(WoodstockHelper);

        #region Public
        /// <summary>
        /// Only key-up events are hooked; true registers the handler and false unregisters it.
        /// </summary>
        public static void ResetWoodstockEvents(bool reset)
        {
            if (reset)
                OmenHwndSourceHook.Instance.RegisterKeyUpEvent(new Action<KeyUpEventObject>(KeyUpEventHandler));
            else
                OmenHwndSourceHook.Instance.UnRegisterKeyUpEvent(new Action<KeyUpEventObject>(KeyUpEventHandler));
        }

        /// <summary>
        /// A disconnect (false) does nothing; on connect the caller is blocked inside locker until
        /// ResetMacroOnPKeysImpl finishes, and its success result is discarded.
        /// </summary>
        public static void ResetWoodstockMacros(bool reset)
        {
            if (!reset)
                return;

            if (IsWoodstockAttached)
            {
                OMENEventSource.Log.Info("[AccessoryMacroBg] ResetWoodstockMacros step 1, device exist");
                lock (locker)
                {
                    OMENEventSource.Log.Info("[AccessoryMacroBg] ResetWoodstockMacros step 2, lock task");
                    Task.Run(async () =>
                    {
                        return await ResetMacroOnPKeysImpl();
                    }).Wait();
                    OMENEventSource.Log.Info("[AccessoryMacroBg] ResetWoodstockMacros end");
                }
            }
        }
        #endregion Public

        #region Private
        private static void KeyUpEventHandler(KeyUpEventObject obj)
        {
            lock (macroLock)
            {
                var eventArgs = (KeyboardHookEventArgs)obj.Payload.Object;
                // Every other key is ignored, because F24 carries no key identity itself and the
                // byte must be read from the device.
                if (eventArgs.Key == System.Windows.Input.Key.F24)
                {
                    // Blocks the hook thread on a device query for the event byte of the last
                    // programmable key press.
                    var f24 = GetF24ByteValue();
                    OMENEventSource.Log.Info("AccessoryMacroBg::WoodstockHelper - KeyUpEventHandler - F24 key code = " + f24.ToString("X2"));
                    switch (f24)
                    {
                        case 0x10:
                        case 0x11:
                        case 0x12:
                        case 0x13:
                        // Bytes 0x10 to 0x14 are P1 to P5 in WoodstockMouseCodeTable; a key with
                        // no binding still reaches the clear below.
                        case 0x14: // Macro Key
                            {
                                _storageModel.AppliedButtonHelper.ReloadAppliedTable();
                                var binding = _storageModel.AppliedButtonHelper.GetAppliedButtonsByDevice(AccessoryEnums.AccessoryType.Keyboard_Woodstock);
                                var input = WoodstockMouseCodeTable[f24];
                                if (binding.ContainsKey(input))
                                {
                                    var macroitem = new AccessoryMacroItem();
                                    var itemguid = binding[input];
                                    // A binding whose GUID has no stored item is logged as an
                                    // error and nothing runs; the clear below runs either way.
                                    if (_storageModel.GetMacroItemByGUID(binding[input], out macroitem))
                                    {
                                        IMacro macro = MacroFactory.CreateMacro(macroitem);
                                        macro?.run();
                                    }
                                    else
                                    {
                                        OMENEventSource.Log.Error("AccessoryMacroBg::WoodstockHelper - KeyUpEventHandler - Query macro fail;");
                                        OMENEventSource.Log.Error($"AccessoryMacroBg::WoodstockHelper - KeyUpEventHandler - macro guid: {itemguid};");
                                    }
                                }

                                // Clears the device's pending key result after each handled press,
                                // bound or not; bytes outside the handled cases leave the result
                                // in place.
                                Task.Run(async () =>
                                {
                                    await _hsaClient.ClearF24ResultAsync(keyboardPid, keyboardVid, keyboardCompareString);
                                }).Wait();
                            }
                            break;
                        // This byte is not a macro key: it opens the shell handler for the fixed
                        // URI scheme, then clears the result the same way a macro key does.
                        case 0x20:
                            {
                                string protocol = "omencommandcenter:";
                                var startinfo = new System.Diagnostics.ProcessStartInfo()
                                {
                                    UseShellExecute = true,
                                    FileName = protocol,
                                };
                                System.Diagnostics.Process.Start(startinfo);

                                Task.Run(async () =>
                            {
                                await _hsaClient.ClearF24ResultAsync(keyboardPid, keyboardVid, keyboardCompareString);
                            }).Wait();
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Blocks until the client returns the byte; any exception from the query surfaces as an
        /// AggregateException from Wait.
        /// </summary>
        private static byte GetF24ByteValue()
        {
            var getF24ByteValuetask = Task.Run(async () =>
            {
                return await _hsaClient.GetKeyCodeEventNumber(keyboardPid, keyboardVid, keyboardCompareString);
            });
            getF24ByteValuetask.Wait();
            return getF24ByteValuetask.Result;
        }

        /// <summary>
        /// Talks to the device directly through McuKeyboardHelper rather than the shared client. It
        /// clears only when the open returns a positive handle, calls CloseDevice whenever nothing
        /// throws, and logs and reports any exception instead of rethrowing, while the caller waits
        /// for the whole sequence.
        /// </summary>
        private static void ClearF24ResultAsync()
        {
            var task = Task.Run(async () =>
            {
                try
                {
                    int kbHandler = await McuKeyboardHelper.OpenDevice(keyboardPid, keyboardVid, keyboardCompareString);
                    if (kbHandler > 0)
                    {
                        var isSuccess = await McuKeyboardHelper.ClearF24ResultAsync(kbHandler);
                        OMENEventSource.Log.Info($"AccessoryMacroBg::WoodstockHelper - ClearF24ResultAsync- Clear F24 = {isSuccess}");
                    }
                    await McuKeyboardHelper.CloseDevice(kbHandler);
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error($"{nameof(ClearF24ResultAsync)} of AccessoryMacroBg : {ex}");
                    VSAppCenterLogger.Instance.SendEvent(
                      RpcCallEvent.EventName,
                      $@"{nameof(ClearF24ResultAsync)}: of AccessoryMacroBg {ex.Message}",
                      RpcCallEvent.SourceFormat(),
                      $@"{nameof(ClearF24ResultAsync)}"
                        );
                }
            });
            task.Wait();
        }

        /// <summary>
        /// Returns true when the keyboard is absent or every write succeeds, and false when any key
        /// fails all three attempts, the macro list is null or an exception is thrown.
        /// </summary>
        private static async Task<bool> ResetMacroOnPKeysImpl()
        {
            OMENEventSource.Log.Info($"[AccessoryMacroBg] WoodstockHelper - ResetMacroOnPKeysImpl start");
            if (!IsWoodstockAttached)
            {
                OMENEventSource.Log.Info($"[AccessoryMacroBg] WoodstockHelper - ResetMacroOnPKeysImpl - Woodstock is not attached, return");
                return true;
            }
            bool totalSuccess = true;
            try
            {
                IAccessoryMacroHIDCommandModel hidCommandModel = new AccessoryMacroHIDCommandModelV2(AccessoryEnums.AccessoryType.Keyboard_Woodstock);
                // Defaults are restored before any write, so each bound key is written onto a
                // reset device.
                await hidCommandModel.RestoreDeviceToDefault();

                var macroList = new ObservableCollection<AccessoryMacroItem>();
                // The macro items come from a second store over the same AccMacros path, built
                // with the mouse type, while the bindings come from _storageModel.
                var task = Task.Run(async () =>
                 {
                     return await new AccessoryMacroItemStorageModel(KeyMarcoPath, AccessoryEnums.AccessoryType.Mouse_Daisy).GetAllMacroItemsAsync();
                 });
                macroList = task.Result;
                if (macroList == null)
                    return false;
                _storageModel.AppliedButtonHelper.ReloadAppliedTable();
                var _appliedBtns = _storageModel.AppliedButtonHelper.GetAppliedButtonsByDevice(AccessoryEnums.AccessoryType.Keyboard_Woodstock);

                int retryCount = 0;
                // A 150 ms pause separates the restore from the first write.
                await Task.Delay(150);
                OMENEventSource.Log.Info($"[AccessoryMacroBg] WoodstockHelper - ResetMacroOnPKeysImpl - _appliedBtns count = {_appliedBtns.Count}");
                foreach (var pair in _appliedBtns)
                {
                    OMENEventSource.Log.Info($"[AccessoryMacroBg] WoodstockHelper - ResetMacroOnPKeysImpl - {pair.Key} with macro = {pair.Value}");
                }

                foreach (var target in _appliedBtns)
                {
                    // Deferred query: each attempt takes the first item with the bound GUID, or
                    // null when none matches.
                    var macro = macroList.Where(item => item.Guid.Equals(target.Value));
                    retryCount = 0;
                    // Up to three write attempts per key: two failures then a success log success
                    // with retry 3 and leave totalSuccess unchanged, while three failures set it
                    // false and the loop moves on to the next key.
                    while (retryCount < 3)
                    {
                        retryCount++;
                        //reset after P Macro Key has been cleared
                        OMENEventSource.Log.Info($"[AccessoryMacroBg] WoodstockHelper - ResetMacroOnPKeysImpl - writting {target.Key} with macro = {target.Value}");
                        if (await hidCommandModel.WriteAsync(macro.FirstOrDefault(), target.Key))
                        {
                            OMENEventSource.Log.Info($"[AccessoryMacroBg] WoodstockHelper - ResetMacroOnPKeysImpl - Write macro finally success in {target.Key} with retry- {retryCount}");
                            totalSuccess &= true;
                            break;
                        }

                        if (retryCount == 3)
                        {
                            OMENEventSource.Log.Error($"[AccessoryMacroBg] WoodstockHelper - ResetMacroOnPKeysImpl - Write macro fail in {target.Key} with retry- {retryCount}");
                            totalSuccess = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the restore or the macro load, ends all
                // remaining writes, and the method returns false.
                totalSuccess = false;
                OMENEventSource.Log.Error($"{ClassName}::{nameof(ResetMacroOnPKeysImpl)} - catch exception: {ex}");
            }

            return totalSuccess;
        }
        #endregion Private
    }
}
