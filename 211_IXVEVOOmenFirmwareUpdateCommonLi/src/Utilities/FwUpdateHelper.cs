/*
 * Puts one HID accessory into its firmware update mode and then flashes it through a native
 * routine, reporting progress as Prism events. The constructor turns the device information into a
 * FwUpdateParam once, and both public methods read only that object. EnterDeviceUpdateMode picks a
 * per-type helper, which opens the device by its normal PID, asks it to enter update mode and
 * closes it again, and then publishes five timed Update progress steps. UpdateFirmware runs the
 * native update on a pool thread. Messages from its callback are marshalled to the WPF dispatcher,
 * where they are published as Write progress or logged. Nothing in the class enforces calling
 * EnterDeviceUpdateMode before UpdateFirmware.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.Device.Models;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.FirmwareUpdateCommonLib.Models;
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.Enums;
using Prism.Events;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.FirmwareUpdateCommonLib.Utilities
{
    /// <summary>
    /// Keeps per-device state for one update: the event aggregator, the parsed parameters and the
    /// original device information. The static per-type EnterUpdateMode methods can also be called
    /// on their own with any FwUpdateParam.
    /// </summary>
    public class FwUpdateHelper
    {
        /// <summary>
        /// Receives both kinds of progress: Write progress from the native callback and the Update
        /// steps from EnterDeviceUpdateMode.
        /// </summary>
        private IEventAggregator _event;
        /// <summary>
        /// Built once in the constructor and not reassigned anywhere in the class, so every later
        /// call works with the IDs parsed at construction time.
        /// </summary>
        private FwUpdateParam _updateParam;
        /// <summary>
        /// Kept so that each progress event can build its key from the original VID text and FID,
        /// not from the parsed integers.
        /// </summary>
        private readonly DeviceInformation _deviceInfo;

        /// <summary>
        /// Native dll function
        /// </summary>
        [DllImport("FwUpdateHelper.dll", EntryPoint = "update", SetLastError = true)]
        public static extern int FwUpdate([MarshalAs(UnmanagedType.LPWStr)] string fwPath, FwUpdateCallback cb, int fwVersion, int vid, int pidUpdate, int pidNormal, int protocolVersion);

        /// <summary>
        /// Parses the VID, normal PID and upgrade PID as bare hexadecimal text, so "1A2B" becomes
        /// 6699. Text with a "0x" prefix or non-hex characters makes int.Parse throw, and so does
        /// null text. Any such exception escapes the constructor and no helper is created. The
        /// firmware path is stored without checks and is only used later by UpdateFirmware.
        /// </summary>
        public FwUpdateHelper(DeviceInformation deviceInfo, string fwPath, IEventAggregator ea)
        {
            _event = ea;
            _deviceInfo = deviceInfo;
            _updateParam = new FwUpdateParam
            {
                type = deviceInfo.Type,
                vid = int.Parse(deviceInfo.Hwid.VID, NumberStyles.HexNumber),
                normalPID = int.Parse(deviceInfo.Hwid.PID, NumberStyles.HexNumber),
                upgradePID = int.Parse(deviceInfo.UpgradePID, NumberStyles.HexNumber),
                interfaceString = deviceInfo.Hwid.InterfaceString,
                protocol = deviceInfo.Protocol,
                fwPath = fwPath,
                updateType = deviceInfo.UpdateType
            };
        }

        /// <summary>
        /// The native update calls this on its own thread, which is a pool thread because of
        /// UpdateFirmware. The work is queued with BeginInvoke, so the native side never waits for
        /// the UI. Events and logging happen on the WPF dispatcher thread, and Application.Current
        /// must therefore be a running WPF application. Each call captures msg and progress by
        /// value, so queued calls keep their own numbers.
        /// </summary>
        private int MyFwUpdateCallback(FWUpdatecbMsg msg, int progress)
        {

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                switch (msg)
                {
                    case FWUpdatecbMsg.WRITE:
                        // The key is the VID text followed by the FID, the same key
                        // EnterDeviceUpdateMode publishes with. A subscriber can therefore match
                        // Write and Update progress to one device. The progress number is passed
                        // on exactly as the native code reported it.
                        var wpg = Tuple.Create(ProgressMode.Write, _deviceInfo.Hwid.VID + _deviceInfo.FID, progress);
                        _event.GetEvent<ProgressUpdateChangeEvent>().Publish(wpg);
                        break;
                    // These error messages are only logged at error level. They do not end the
                    // update and they do not change what the callback returns. The result of the
                    // update comes only from the native function's return value in UpdateFirmware.
                    case FWUpdatecbMsg.OpenError:
                    case FWUpdatecbMsg.WriteError:
                    case FWUpdatecbMsg.ReadError:
                    case FWUpdatecbMsg.Mpu1Error:
                    case FWUpdatecbMsg.Mpu2Error:
                    case FWUpdatecbMsg.FileError:
                    case FWUpdatecbMsg.FWChecksumError:
                    case FWUpdatecbMsg.FmapUnlockError:
                    case FWUpdatecbMsg.WriteDataError:
                    case FWUpdatecbMsg.ReadDataError:
                    case FWUpdatecbMsg.Mpu1ProgramError:
                    case FWUpdatecbMsg.Mpu1ParameterError:
                    case FWUpdatecbMsg.Mpu1UpdateRunError:
                    case FWUpdatecbMsg.Mpu1WriteDataTimeout:
                    case FWUpdatecbMsg.Mpu1ReadDataTimeout:
                    case FWUpdatecbMsg.Mpu2UpdateRunError:
                    case FWUpdatecbMsg.HidDeviceError:
                        CommonHelper.TraceLogError(msg.ToString());
                        break;
                    // Every message not listed above, including values this switch does not name,
                    // is logged at info level and is not published as progress.
                    default:
                        CommonHelper.TraceLogInfo(msg.ToString());
                        break;
                }
            }));

            // Returns 1 to the native side for every message, whatever it was, and before the
            // queued UI work has run.
            return 1;
        }

        /// <summary>
        /// EnterUpdateMode
        /// </summary>
        /// <param name="updateParam">FwUpdateParam</param>
        /// <returns>t/f</returns>
        private async Task<bool> EnterUpdateMode(FwUpdateParam updateParam)
        {
            // The log shows the parsed IDs in decimal, not as the hex text they were parsed from.
            CommonHelper.TraceLogInfo("Entering " + updateParam.type + " update mode " + $"vid: {updateParam.vid} pid: {updateParam.normalPID}" + "...");
            // Both mouse types share the mouse helper and both keyboard types share the keyboard
            // helper. JadeHeadset has its own helper. Every other type goes to the general path,
            // which is the only one that checks attachment and chooses a bootloader mode.
            switch (updateParam.type)
            {
                case AccessoryEnums.AccessoryType.Mouse:
                case AccessoryEnums.AccessoryType.MouseRapierSapphire:
                    return await MouseEnterUpdateMode(updateParam);
                case AccessoryEnums.AccessoryType.Keyboard:
                case AccessoryEnums.AccessoryType.KeyboardRapidDx:
                    return await KeyboardEnterUpdateMode(updateParam);
                case AccessoryEnums.AccessoryType.JadeHeadset:
                    return await HeadsetEnterUpdateMode(updateParam);
                default:
                    return await GeneralEnterUpdateMode(updateParam);
            }
        }

        /// <summary>
        /// Enter Headset Update Mode
        /// </summary>
        public static async Task<bool> HeadsetEnterUpdateMode(FwUpdateParam updateParam)
        {
            // Starts as true and becomes false only when OpenDevice returns a negative index.
            // Exceptions leave early with false. A successful open followed by a normal
            // EnterUpdateMode call therefore returns true.
            var result = true;
            var type = Enum.GetName(typeof(AccessoryEnums.AccessoryType), updateParam.type);
            CommonHelper.TraceLogInfo("Open device vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " + updateParam.upgradePID + " type: " + type);
            var hidIndex = -1;
            try
            {
                // The device is opened with its normal PID because it has not yet switched to
                // update mode. A negative index means the open failed, and the else branch reports
                // that.
                hidIndex = await McuHeadsetHelper.OpenDevice(updateParam.normalPID, updateParam.vid, updateParam.interfaceString);
            }
            catch (Exception e)
            {
                CommonHelper.TraceLogInfo("Open device with excpetion vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " +
                                          updateParam.upgradePID + ", exception msg: " + e.Message);
                return false;
            }
            if (hidIndex >= 0)
            {
                CommonHelper.TraceLogInfo("Calling EnterUpdateMode function start. " + "vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " + updateParam.upgradePID);
                try
                {
                    // Any return value of the helper's EnterUpdateMode is not used. Only an
                    // exception counts as a failure here.
                    await McuHeadsetHelper.EnterUpdateMode(hidIndex);
                }
                catch (Exception e)
                {
                    CommonHelper.TraceLogInfo("Calling EnterUpdateMode function with exception. " + "vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " +
                                              updateParam.upgradePID + ", exception msg: " + e.Message);
                    return false;
                }
                CommonHelper.TraceLogInfo("Calling EnterUpdateMode function end. " + "vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " + updateParam.upgradePID);
                CommonHelper.TraceLogInfo("Calling CloseDevice function start. " + "vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " + updateParam.upgradePID);
                try
                {
                    // A failure to close is logged locally and sent as an RpcCallEvent, but the
                    // method still returns true because the switch request itself had succeeded.
                    await McuHeadsetHelper.CloseDevice(hidIndex);
                }
                catch (Exception e)
                {
                    CommonHelper.TraceLogInfo("Calling CloseDevice function with exception. " + "vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " +
                                              updateParam.upgradePID + ", exception msg: " + e.Message);
                    VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "HeadsetEnterUpdateMode: Calling CloseDevice function with exception. " + "vid: " + updateParam.vid + " normalPID: " + 
                                                         updateParam.normalPID + " upgradePID: " + updateParam.upgradePID + ", exception msg: " + e.Message);
                }
                CommonHelper.TraceLogInfo("Calling CloseDevice function end. " + "vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " + updateParam.upgradePID);
            }
            else
            {
                result = false;
                CommonHelper.TraceLogInfo("Open device failed vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " + updateParam.upgradePID);
            }
            return result;
        }

        /// <summary>
        /// Enter Mouse Update Mode
        /// </summary>
        public static async Task<bool> MouseEnterUpdateMode(FwUpdateParam updateParam)
        {
            // Has the same flow and result rules as the headset path. In addition, an exception
            // from the open or from the update-mode call is also sent as an RpcCallEvent, not only
            // written to the trace log.
            var result = true;
            var type = Enum.GetName(typeof(AccessoryEnums.AccessoryType), updateParam.type);
            CommonHelper.TraceLogInfo("Open device vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " + updateParam.upgradePID + " interfaceString: " + updateParam.interfaceString + 
                                      " type: " + type);
            var hidIndex = -1;
            try
            {
                // Opens the mouse through the normal PID and the interface string. A negative
                // index leads to the failure branch, with no telemetry event.
                hidIndex = await McuMouseHelper.OpenDevice(updateParam.normalPID, updateParam.vid, updateParam.interfaceString);
            }
            catch (Exception e)
            {
                CommonHelper.TraceLogInfo("Open device with excpetion vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " +
                                          updateParam.upgradePID + ", interfaceString： " + updateParam.interfaceString + " exception msg: " + e.Message);
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "MouseEnterUpdateMode: Open device with excpetion vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " +
                                                     updateParam.upgradePID + ", interfaceString： " + updateParam.interfaceString + " exception msg: " + e.Message);
                return false;
            }
            if (hidIndex >= 0)
            {
                CommonHelper.TraceLogInfo("Calling EnterUpdateMode function start. " + "vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " + updateParam.upgradePID);
                try
                {
                    // As on the headset path, only an exception is treated as a failure. No result
                    // from the call is checked.
                    await McuMouseHelper.EnterUpdateMode(hidIndex);
                }
                catch (Exception e)
                {
                    CommonHelper.TraceLogInfo("Calling EnterUpdateMode function with exception. " + "vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " +
                                              updateParam.upgradePID + ", interfaceString： " + updateParam.interfaceString + " exception msg: " + e.Message);
                    VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "MouseEnterUpdateMode: Calling EnterUpdateMode function with exception. " + "vid: " + updateParam.vid + " normalPID: " +
                                                         updateParam.normalPID + " upgradePID: " + updateParam.upgradePID + ", interfaceString： " + updateParam.interfaceString + 
                                                         " exception msg: " + e.Message);
                    return false;
                }
                CommonHelper.TraceLogInfo("Calling EnterUpdateMode function end. " + "vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " + updateParam.upgradePID);
                CommonHelper.TraceLogInfo("Calling CloseDevice function start. " + "vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " + updateParam.upgradePID);
                try
                {
                    // A close failure is reported to the log and to telemetry but is not fed into
                    // the result.
                    await McuMouseHelper.CloseDevice(hidIndex);
                }
                catch (Exception e)
                {
                    CommonHelper.TraceLogInfo("Calling CloseDevice function with exception. " + "vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " +
                                              updateParam.upgradePID + ", interfaceString： " + updateParam.interfaceString + " exception msg: " + e.Message);
                    VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "MouseEnterUpdateMode: Calling CloseDevice function with exception. " + "vid: " + updateParam.vid + " normalPID: " +
                                                         updateParam.normalPID + " upgradePID: " + updateParam.upgradePID + ", interfaceString： " + updateParam.interfaceString + 
                                                         " exception msg: " + e.Message);
                }
                CommonHelper.TraceLogInfo("Calling CloseDevice function end. " + "vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " + updateParam.upgradePID);
            }
            else
            {
                result = false;
                CommonHelper.TraceLogInfo("Open device failed vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " + updateParam.upgradePID);
            }
            return result;
        }

        /// <summary>
        /// Enter Keyboard Update Mode
        /// </summary>
        public static async Task<bool> KeyboardEnterUpdateMode(FwUpdateParam updateParam)
        {
            // Has the same flow as the mouse path but sends no telemetry events. Open, update-mode
            // and close failures go only to the trace log.
            var result = true;
            var type = Enum.GetName(typeof(AccessoryEnums.AccessoryType), updateParam.type);
            CommonHelper.TraceLogInfo("Open device vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " + updateParam.upgradePID +
                " interfaceString: " + updateParam.interfaceString + " type: " + type);
            var hidIndex = -1;
            try
            {
                hidIndex = await McuKeyboardHelper.OpenDevice(updateParam.normalPID, updateParam.vid, updateParam.interfaceString);
            }
            catch (Exception e)
            {
                CommonHelper.TraceLogInfo("Open device with excpetion vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " +
                                          updateParam.upgradePID + ", interfaceString： " + updateParam.interfaceString + " exception msg: " + e.Message);
                return false;
            }
            if (hidIndex >= 0)
            {
                CommonHelper.TraceLogInfo("Calling EnterUpdateMode function start. " + "vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " + updateParam.upgradePID);
                try
                {
                    // Success is assumed unless this call throws.
                    await McuKeyboardHelper.EnterUpdateMode(hidIndex);
                }
                catch (Exception e)
                {
                    CommonHelper.TraceLogInfo("Calling EnterUpdateMode function with exception. " + "vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " +
                                              updateParam.upgradePID + ", interfaceString " + updateParam.interfaceString + " exception msg: " + e.Message);
                    return false;
                }
                CommonHelper.TraceLogInfo("Calling EnterUpdateMode function end. " + "vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " + updateParam.upgradePID);
                CommonHelper.TraceLogInfo("Calling CloseDevice function start. " + "vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " + updateParam.upgradePID);
                try
                {
                    // A close exception is logged and swallowed, so the result stays true.
                    await McuKeyboardHelper.CloseDevice(hidIndex);
                }
                catch (Exception e)
                {
                    CommonHelper.TraceLogInfo("Calling CloseDevice function with exception. " + "vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " +
                                              updateParam.upgradePID + ", interfaceString： " + updateParam.interfaceString + " exception msg: " + e.Message);
                }
                CommonHelper.TraceLogInfo("Calling CloseDevice function end. " + "vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " + updateParam.upgradePID);
            }
            else
            {
                result = false;
                CommonHelper.TraceLogInfo("Open device failed vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " + updateParam.upgradePID);
            }
            return result;
        }

        /// <summary>
        /// Enter General Update Mode
        /// </summary>
        public static async Task<bool> GeneralEnterUpdateMode(FwUpdateParam updateParam)
        {
            // Unlike the other paths, the result starts as false and is set only from the bool
            // that McuGeneralHelper.EnterUpdateMode returns. The general path therefore fails when
            // the device refuses, and not only when a call throws.
            var result = false;
            var type = Enum.GetName(typeof(AccessoryEnums.AccessoryType), updateParam.type);
            CommonHelper.TraceLogInfo("Open device vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " + updateParam.upgradePID +
                " interfaceString: " + updateParam.interfaceString + " type: " + type);
            var hidIndex = -1;
            try
            {
                // A negative index from this open skips straight to the failure log and the method
                // returns false.
                hidIndex = await McuGeneralHelper.OpenDevice(updateParam.normalPID, updateParam.vid, updateParam.interfaceString, "");
            }
            catch (Exception e)
            {
                CommonHelper.TraceLogInfo("Open device with exception vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " +
                                          updateParam.upgradePID + ", interfaceString： " + updateParam.interfaceString + " exception msg: " + e.Message);
                return false;
            }
            if (hidIndex >= 0)
            {
                // Runs after a successful open. If DeviceModel does not report this type as
                // attached, the method returns false without sending the update-mode request.
                if (!DeviceModel.Instance.IsAccessoryAttached(updateParam.type))
                {
                    CommonHelper.TraceLogInfo("Device should be connected before calling EnterUpdateMode");
                    return result;
                }

                CommonHelper.TraceLogInfo("Calling EnterUpdateMode function start. " + "vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " + updateParam.upgradePID);
                try
                {
                    // Measures only the update-mode request, so the log line shows how long the
                    // device took to accept or refuse it.
                    var stopWatch = Stopwatch.StartNew();
                    // Only the OTADeviceUpdateViaDongle update type selects BootLoaderVia2Dot4G.
                    // Every other update type uses BootLoader.
                    var updateMode = updateParam.updateType == FirmwareUpdateType.OTADeviceUpdateViaDongle ? 
                        UpdateMode.BootLoaderVia2Dot4G : UpdateMode.BootLoader;
                    result = await McuGeneralHelper.EnterUpdateMode(hidIndex, updateMode);
                    stopWatch.Stop();
                    CommonHelper.TraceLogInfo("It takes " + stopWatch.ElapsedMilliseconds + " milliseconds to enter " + updateMode + " update mode");
                }
                catch (Exception e)
                {
                    CommonHelper.TraceLogInfo("Calling EnterUpdateMode function with exception. " + "vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " +
                                              updateParam.upgradePID + ", interfaceString： " + updateParam.interfaceString + " exception msg: " + e.Message);
                    return false;
                }
                CommonHelper.TraceLogInfo("Calling EnterUpdateMode function end. " + "vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " + updateParam.upgradePID);
                CommonHelper.TraceLogInfo("Calling CloseDevice function start. " + "vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " + updateParam.upgradePID);
                try
                {
                    // A close failure is logged and ignored. The result is still whatever
                    // EnterUpdateMode returned.
                    await McuGeneralHelper.CloseDevice(hidIndex);
                }
                catch (Exception e)
                {
                    CommonHelper.TraceLogInfo("Calling CloseDevice function with exception. " + "vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " +
                                              updateParam.upgradePID + ",interfaceString " + updateParam.interfaceString + " exception msg: " + e.Message);
                }
                CommonHelper.TraceLogInfo("Calling CloseDevice function end. " + "vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " + updateParam.upgradePID);
            }
            else
            {
                // The result is already false here, so nothing needs to change on this path.
                CommonHelper.TraceLogInfo("Open device failed vid: " + updateParam.vid + " normalPID: " + updateParam.normalPID + " upgradePID: " + updateParam.upgradePID);
            }
            return result;
        }


        /// <summary>
        /// The native update blocks until it finishes, so it runs inside Task.Run to keep the
        /// calling thread free. If it ran on the UI thread, the callback's BeginInvoke work would
        /// pile up until flashing ended and no progress would show while it ran.
        /// </summary>
        public async Task<int> UpdateFirmware()
        {
            var retVal = await Task.Run(() =>
            {
                // Arguments follow the native signature in order: the path, the callback delegate,
                // the constant 0xffff as fwVersion, the VID, the update PID, the normal PID and
                // the protocol. The native int result is returned to the caller unchanged and is
                // not interpreted here.
                return FwUpdate(_updateParam.fwPath, new FwUpdateCallback(MyFwUpdateCallback), 0xffff, _updateParam.vid, _updateParam.upgradePID, _updateParam.normalPID, _updateParam.protocol);
            });
            return retVal;
        }

        /// <summary>
        /// Returns the result of the per-type entry step, but only after the progress loop below
        /// has finished. A failed entry therefore still takes about five seconds and still
        /// publishes all five steps.
        /// </summary>
        public async Task<bool> EnterDeviceUpdateMode()
        {
            var retVal = await EnterUpdateMode(_updateParam);
            // Publishes Update progress 1, 2, 3, 4 and 5 as i goes from 0 to 4. Each step is
            // followed by a one-second delay, so the loop takes at least 5000 milliseconds.
            for (int i = 0; i < 5; i++)
            {
                // Uses the same VID-plus-FID key as the Write progress from the native callback,
                // so both phases reach the same subscriber entry.
                var upg = Tuple.Create(ProgressMode.Update, _deviceInfo.Hwid.VID + _deviceInfo.FID, i + 1);
                _event.GetEvent<ProgressUpdateChangeEvent>().Publish(upg);
                // Awaiting Task.Delay does not block the thread, so callers on the UI thread stay
                // responsive while the steps are published.
                await Task.Delay(1000);
            }
            return retVal;
        }
    }
}
