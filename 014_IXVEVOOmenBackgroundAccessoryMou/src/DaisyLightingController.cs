/*
 * Reapplies stored lighting effects to the wheel and logo zones of a Mouse_Daisy accessory. The
 * effect bytes are read from a per-user registry key. A reset runs at startup if the mouse is
 * present, and again whenever a matching device connects. Each reset opens the device, enables
 * software control, writes each stored zone and closes the device.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuSDK;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse.Enum;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using Microsoft.Win32;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
namespace IXVEVO.Omen.Background.AccessoryMouseLightingBg
{
    public class DaisyLightingController
    {
        /// <summary>
        /// Set on each reset from the first attached Mouse_Daisy entry; the reset stops early when
        /// it is false.
        /// </summary>
        private static bool IsMouseAttached;
        public const string KeyOmenRootPath = @"SOFTWARE\IXVEVO\OMEN Ally";
        public const string KeyAccRootName = "AccMouseLighting";
        private static RegistryKey _rootKey;

        /// <summary>
        /// On first use this opens the AccMouseLighting subkey under the OMEN Ally key in the
        /// current-user hive, creating it if absent, and caches it. The parent key is disposed at
        /// once, while the cached subkey stays open. If the parent cannot be opened, nothing is
        /// cached and null is returned.
        /// </summary>
        private static RegistryKey RootKey
        {
            get
            {
                if (_rootKey == null)
                {
                    using (var root = Registry.CurrentUser.CreateSubKey(KeyOmenRootPath, true))
                    {
                        if (root != null)
                        {
                            _rootKey = root.CreateSubKey(KeyAccRootName, true);
                        }
                    }
                }
                return _rootKey;
            }
        }

        public static Task<bool> Initialize()
        {
            // Registering before the initial check means later connections also trigger a reset.
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChanged);
            if (DeviceModel.Instance.IsAccessoryAttached(AccessoryEnums.AccessoryType.Mouse_Daisy))
            {
                ResetTwoZoneLighting();
            }
            return Task.FromResult(true);
        }

        private static async void DeviceChanged(DeviceChangeEventObject obj)
        {
            if (!obj.IsConnected)
            {
                return;
            }

            // Only connect events whose PID maps to Mouse_Daisy in the PID table continue; unknown
            // PIDs return here.
            if (!DeviceModel.PidTable.ContainsKey(obj.Pid) || DeviceModel.PidTable[obj.Pid] != AccessoryEnums.AccessoryType.Mouse_Daisy)
            {
                return;
            }

            // Waits 300 ms after the connect event before reapplying lighting. Because this
            // handler is async void, control returns to the event raiser at this await.
            await Task.Delay(300);
            ResetTwoZoneLighting();
        }

        public static void ResetTwoZoneLighting()
        {
            // Holds the step in progress so the log line in the catch names where a failure
            // happened; the closure below updates it.
            string exceptionInfo = string.Empty;
            try
            {
                // First throws when no Mouse_Daisy entry exists, and the catch below logs that
                // exception.
                IsMouseAttached = DeviceModel.GetAttachedByType(AccessoryEnums.AccessoryType.Mouse_Daisy).First().Value;
                var mouseHwid = DeviceModel.GetAttachedByType(AccessoryEnums.AccessoryType.Mouse_Daisy).First().Key;
                if (!IsMouseAttached)
                {
                    return;
                }

                // Registry values named after each zone; a value is null when no effect was
                // stored, and that zone is then skipped.
                var zone1 = RootKey.GetValue(LightingZone.Wheel.ToString());
                var zone2 = RootKey.GetValue(LightingZone.Logo.ToString());
                // PID and VID strings are parsed as hexadecimal, so "1A2B" gives 6699.
                var pid = Convert.ToInt32(mouseHwid.PID, 16);
                var vid = Convert.ToInt32(mouseHwid.VID, 16);
                var interfaceString = mouseHwid.InterfaceString;
                // Runs the device sequence on the thread pool and blocks on Wait until it
                // finishes. Failures inside reach the catch as an AggregateException.
                Task.Run(async () =>
                {
                    var _handle = await McuMouseHelper.OpenDevice(pid, vid, interfaceString);
                    // A negative handle means the open failed, so the method returns without
                    // writing or closing anything.
                    if (_handle < 0)
                    {
                        return;
                    }

                    // Software control is enabled first, then 200 ms pass before any zone effect
                    // is written.
                    await McuMouseHelper.SetSWEnable(_handle);
                    await Task.Delay(200);
                    if (zone1 != null)
                    {
                        exceptionInfo = "Zone Wheel";
                        // The stored value is cast to a byte array, so a registry value of another
                        // type makes this cast throw.
                        await McuMouseHelper.SetLightingEffect(_handle, (byte[])zone1, (byte)LightingZone.Wheel);
                    }
                    if (zone2 != null)
                    {
                        exceptionInfo = "Zone Logo";
                        await McuMouseHelper.SetLightingEffect(_handle, (byte[])zone2, (byte)LightingZone.Logo);
                    }
                    exceptionInfo = "Close device";
                    await McuMouseHelper.CloseDevice(_handle);
                }).Wait();
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"ResetTwoZoneLighting {exceptionInfo} exception occur: [{e.Message}]");
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "ResetTwoZoneLighting: " + e.Message);
            }
        }
    }
}
