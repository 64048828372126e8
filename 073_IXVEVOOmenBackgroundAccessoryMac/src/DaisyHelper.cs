/*
 * Turns releases of four buttons on the Daisy mouse into software macros, and pushes a stored
 * macro-enable flag to the mouse hardware. Entry registers the two static handlers through
 * ResetDaisyEvents. A down event marks one of three tracked buttons as held, and the matching up
 * event clears it. The up event then maps the button to a physical macro slot, looks up the macro
 * GUID applied to that slot and runs it. The enable flag lives in the current user's registry and
 * gates every macro run, and ResetDaisyMacros copies it to the device over the MCU bridge, while
 * both handlers share their state under one lock.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.SoftwareMacro;
using Microsoft.Win32;
using IXVEVO.Omen.Core.Common.Extensions;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Background.AccessoryMacroBg
{
    using PipeServer = IXVEVO.Omen.Core.Common.PipeUtility.PipeServer;

    public class DaisyHelper
    {
        #region Registry Key
        private const string KeyOmenRootPath = @"SOFTWARE\IXVEVO\OMEN Ally";
        private const string KeyMarcoPath = @"AccMacros";
        private const string KeyMarcoEnableFlag = @"IsMacroEnable";

        /// <summary>
        /// Cached macro subkey, created on first use of RootKey and kept open for the life of the
        /// process; it stays null, and is retried on the next access, when the root key cannot be
        /// created.
        /// </summary>
        private static RegistryKey _rootKey = null;
        public static PipeServer _pipeserver = null;

        private static RegistryKey RootKey
        {
            get
            {
                if (_rootKey == null)
                {
                    // CreateSubKey opens the key when it already exists, so repeated starts reuse
                    // the same key; only the outer key is disposed here, while the child created
                    // from it stays open in the cache.
                    using (var rootKey = Registry.CurrentUser.CreateSubKey(KeyOmenRootPath, true))
                    {
                        if (rootKey != null)
                        {
                            _rootKey = rootKey.CreateSubKey(KeyMarcoPath, true);
                        }
                    }
                }

                return _rootKey;
            }
        }
        #endregion Registry Key

        public static bool IsDaisyMouseAttached
        {
            get
            {
                return DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Mouse_Daisy);
            }
        }

        private static object macroLock = new object();

        /// <summary>
        /// Held state for three of the mapped buttons, set by MouseDownEventHandler and cleared by
        /// MouseUpEventHandler; Middle is mapped in DaisyMouseCodeTable but not tracked here.
        /// </summary>
        private static Dictionary<MouseButtons, bool> isKeyPress = new Dictionary<MouseButtons, bool>()
        {
            { MouseButtons.Right, false },
            { MouseButtons.XButton1, false },
            { MouseButtons.XButton2, false }
        };

        /// <summary>
        /// Maps the button of an up event to the physical slot whose applied macro runs; XButton1
        /// goes to M4 and XButton2 to M3, so slot numbers do not follow button order.
        /// </summary>
        private static Dictionary<MouseButtons, AccessoryMacroPhysicalButton> DaisyMouseCodeTable = new Dictionary<MouseButtons, AccessoryMacroPhysicalButton>()
        {
            { MouseButtons.Right,   AccessoryMacroPhysicalButton.Mouse_Daisy_M1},
            { MouseButtons.Middle,  AccessoryMacroPhysicalButton.Mouse_Daisy_M2},
            { MouseButtons.XButton1,AccessoryMacroPhysicalButton.Mouse_Daisy_M4 },
            { MouseButtons.XButton2,AccessoryMacroPhysicalButton.Mouse_Daisy_M3 }
        };
        /// <summary>
        /// Macro store without profiles over the AccMacros path, used both for the macro list and
        /// for the slot-to-GUID bindings.
        /// </summary>
        private static IAccessoryMacroItemStorageModel _storageModel = new AccessoryMacroItemStorageWithoutProfileModel(KeyMarcoPath, AccessoryEnums.AccessoryType.Mouse_Daisy);

        /// <summary>
        /// True registers both handlers with the shared hook and false unregisters them; Entry
        /// installs the mouse hook before calling this on connect.
        /// </summary>
        public static void ResetDaisyEvents(bool reset)
        {
            if (reset)
            {
                OmenHwndSourceHook.Instance.RegisterMouseUpEvent(new Action<MouseUpEventObject>(MouseUpEventHandler));
                OmenHwndSourceHook.Instance.RegisterMouseDownEvent(new Action<MouseDownEventObject>(MouseDownEventHandler));
            }
            else
            {
                OmenHwndSourceHook.Instance.UnRegisterMouseUpEvent(new Action<MouseUpEventObject>(MouseUpEventHandler));
                OmenHwndSourceHook.Instance.UnRegisterMouseDownEvent(new Action<MouseDownEventObject>(MouseDownEventHandler));
            }
        }

        /// <summary>
        /// Only a connect (true) does any work: it pushes the registry flag to the mouse when one
        /// is attached, and a disconnect leaves the device untouched.
        /// </summary>
        public static void ResetDaisyMacros(bool reset)
        {
            if (!reset)
                return;

            if (IsDaisyMouseAttached)
            {
                SetMacroEnableStatus();
            }
        }

        private static void MouseUpEventHandler(MouseUpEventObject obj)
        {
            if (!IsDaisyMouseAttached)
                return;

            lock (macroLock)
            {
                // The payload is cast directly, so the hook must deliver MouseEventArgs for
                // mouse-up events.
                var eventArgs = (MouseEventArgs)obj.Payload.Object;
                if (!DaisyMouseCodeTable.ContainsKey(eventArgs.Button))
                {
                    return;
                }

                // Releasing a tracked button clears its held flag before the all-held check below.
                if (isKeyPress.ContainsKey(eventArgs.Button))
                {
                    isKeyPress[eventArgs.Button] = false;
                }

                // True only when no tracked flag is false; after the clear above, that happens
                // when Middle is released while Right, XButton1 and XButton2 are all held, and the
                // stored flag is then written back with its current value.
                if (isKeyPress.ContainsValue(false) == false)
                {
                    bool val = GetMouseEnableFlag();
                    OMENEventSource.Log.Info("[AccessoryMacroBg] DaisyHelper - MouseUpEventHandler - SetMouseEnableFlag " + val);
                    SetMouseEnableFlag(val);
                }
                // With the flag off, button releases are left alone and no macro runs; a missing
                // registry value counts as on.
                if (GetMouseEnableFlag() == false)
                {
                    OMENEventSource.Log.Info("[AccessoryMacroBg] DaisyHelper - MouseUpEventHandler -  macroEnable: FALSE - return;");
                    return;
                }

                var items = new ObservableCollection<AccessoryMacroItem>();
                // Blocks the hook thread until every stored macro item is loaded, so the list is
                // fresh on each release.
                items = Task.Run(async () =>
                {
                    return await _storageModel.GetAllMacroItemsAsync();
                }).Result;
                // Bindings are reloaded from storage on each release, so changes saved elsewhere
                // take effect without a restart.
                _storageModel.AppliedButtonHelper.ReloadAppliedTable();
                var _appliedBtns = _storageModel.AppliedButtonHelper.GetAppliedButtonsByDevice(AccessoryEnums.AccessoryType.Mouse_Daisy);
                if (_appliedBtns.Count > 0)
                {
                    if (!DaisyMouseCodeTable.ContainsKey(eventArgs.Button))
                    {
                        return;
                    }
                    AccessoryMacroPhysicalButton triggerZone = DaisyMouseCodeTable[eventArgs.Button];
                    if (_appliedBtns.ContainsKey(triggerZone))
                    {
                        // Picks the stored item whose GUID equals the one bound to the slot; the
                        // null check on macro skips the run when the factory returns nothing.
                        IMacro macro = MacroFactory.CreateMacro(items.Where(item => item.Guid.Equals(_appliedBtns[triggerZone])).FirstOrDefault());
                        macro?.run();
                    }
                }
            }
        }

        private static void MouseDownEventHandler(MouseDownEventObject obj)
        {
            if (!IsDaisyMouseAttached)
                return;

            lock (macroLock)
            {
                // Only the three tracked buttons are marked; other presses, Middle included,
                // change nothing.
                var eventArgs = (MouseEventArgs)obj.Payload.Object;
                if (isKeyPress.ContainsKey(eventArgs.Button))
                {
                    isKeyPress[eventArgs.Button] = true;
                }
            }
        }

        /// <summary>
        /// RegistryKey stores a bool as its string form, True or False, which GetMouseEnableFlag
        /// parses back.
        /// </summary>
        public static void SetMouseEnableFlag(bool isMacroEnable)
        {
            RootKey.SetValue(KeyMarcoEnableFlag, isMacroEnable);
        }

        public static bool GetMouseEnableFlag()
        {
            var value = RootKey.GetValue(KeyMarcoEnableFlag);
            // No value yet means enabled; otherwise bool.Parse reads the stored text, e.g. after
            // SetMouseEnableFlag(false) writes False this returns false, and text that is not a
            // boolean throws FormatException.
            return value == null || bool.Parse(value.ToString());
        }

        public static bool SetMacroEnableStatus()
        {
            bool isEnable = GetMouseEnableFlag();

            // Takes the first attached Daisy entry, so callers check IsDaisyMouseAttached first,
            // as ResetDaisyMacros does; First throws when none is attached.
            var daisyInfo = DeviceModel.GetAttachedByType(AccessoryEnums.AccessoryType.Mouse_Daisy).First();
            // PID and VID are kept as hexadecimal strings, and base-16 parsing turns e.g. 0A into
            // 10.
            int daisyPid = System.Convert.ToInt32(daisyInfo.Key.PID, 16);
            int daisyVid = System.Convert.ToInt32(daisyInfo.Key.VID, 16);
            var task = Task.Run(async () =>
            {
                try
                {
                    var isSuccess = false;

                    await Task.Delay(500);
                    int daisyHandler = await Ixvevo.Bridge.Client.SDKs.McuSDK.McuMouseHelper.OpenDevice(daisyPid, daisyVid, daisyInfo.Key.InterfaceString);

                    // A negative handle means the open failed, and the method reports false
                    // without closing anything.
                    if (daisyHandler < 0)
                    {
                        return false;
                    }
                    // Software enable is sent before the flag write, with a 400 ms pause between
                    // them, and the handle is closed only on the path that reaches the end.
                    await Ixvevo.Bridge.Client.SDKs.McuSDK.McuMouseHelper.SetSWEnable(daisyHandler);

                    await Task.Delay(400);
                    isSuccess = await Ixvevo.Bridge.Client.SDKs.McuSDK.McuMouseHelper.SetMacroEnableFlag(daisyHandler, isEnable);
                    await Ixvevo.Bridge.Client.SDKs.McuSDK.McuMouseHelper.CloseDevice(daisyHandler);
                    return isSuccess;
                }
                catch (Exception e)
                {
                    // On any exception from the bridge calls, the error is sent as an event and
                    // the method returns the flag value it tried to write.
                    VSAppCenterLogger.Instance.SendEvent(
                                   IXVEVO.Omen.Core.Common.RpcCallEvent.EventName,
                                   $@"{nameof(SetMacroEnableStatus)}: {e.Message}",
                                   IXVEVO.Omen.Core.Common.RpcCallEvent.SourceFormat(),
                                   $@"{nameof(SetMacroEnableStatus)}"
                                  );
                    return isEnable;
                }
            });
            // Blocks the caller until the device sequence finishes, which takes at least 900 ms
            // when the open succeeds.
            task.Wait();
            return task.Result;
        }
    }
}
