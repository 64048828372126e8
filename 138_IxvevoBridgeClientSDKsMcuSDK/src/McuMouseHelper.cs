/*
 * Drives a mouse microcontroller over HID in the same way as the keyboard helper. OpenDevice
 * creates a command helper if none is set, opens a shared named mutex when the helper gives a
 * name, and returns the handle index. Feature calls hold the mutex while the helper builds IoCMD
 * packets and ExecuteCommand sends them. Queries send with result checking off, then read the
 * reply with ReadMCUData and parse it before releasing. Setters here always ask ExecuteCommand to
 * check the result. CloseDevice clears the helper, so OpenDevice must run again before further
 * calls.
 */
using Ixvevo.Bridge.Client.SDKs.HIDSDK;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse.Data;
using Ixvevo.Bridge.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK
{
    public static class McuMouseHelper
    {
        /// <summary>
        /// Stays null when the helper's mutex name is empty, which makes every wait and release a
        /// no-op; otherwise it names a system-wide mutex that other processes using that name also
        /// honour.
        /// </summary>
        private static Mutex mcuMutex = null;
        private static readonly OmenEventSource logger = OmenEventSource.Log;
        /// <summary>
        /// Set by OpenDevice and cleared by CloseDevice; every feature method dereferences it, so
        /// OpenDevice must come first.
        /// </summary>
        private static IMouseSDKHelper MouseMgr = null;

        #region Device
        /// <summary>
        /// The HID open runs on the thread pool and is waited on synchronously, so the returned int
        /// is the handle index to pass everywhere else. A helper that is already set is kept, but
        /// the mutex field is replaced on every call.
        /// </summary>
        public async static Task<int> OpenDevice(int pid, int vid, string compareString)
        {
            if (MouseMgr == null)
            {
                MouseMgr = new MouseCommandHelper();
            }
            if (MouseMgr.McuIoMutexString != string.Empty)
            {
                InitMutex(MouseMgr.McuIoMutexString);
            }
            var task = Task.Run(async () => await HIDHelper.OpenDeviceAsync(pid, vid, compareString).ConfigureAwait(false));
            task.Wait();
            return task.Result;
        }
        /// <summary>
        /// Only the helper is dropped; the mutex field keeps its value until the next OpenDevice
        /// replaces it.
        /// </summary>
        public async static Task<bool> CloseDevice(int iHandleIndex)
        {
            MouseMgr = null;
            return await HIDHelper.CloseDeviceAsync(iHandleIndex).ConfigureAwait(false);
        }

        /// <summary>
        /// The whole request-then-read sequence blocks inside one Task.Run delegate, so the mutex
        /// is taken and released on the same thread, and no other mutex holder can send between
        /// request and reply.
        /// </summary>
        public async static Task<DeviceInfo> GetDeviceInfo(int iHandleIndex)
        {
            return await Task.Run(() =>
            {
                WaitOneIfMutexExist();
                IoCMD cmd = MouseMgr.GetDeviceInfo();
                MouseMgr.IO.ExecuteCommand(iHandleIndex, cmd, false).GetAwaiter().GetResult();
                var data = MouseMgr.IO.ReadMCUData(iHandleIndex).GetAwaiter().GetResult();
                DeviceInfo deviceInfo = MouseMgr.GetDeviceInfo(data);
                ReleaseIfMutexExist();
                return deviceInfo;
            });
        }
        #endregion
        #region Feature I/O
        /// <summary>
        /// Reads a pending reply without sending a command and without taking the mutex.
        /// </summary>
        public async static Task<byte[]> Read(int iHandleIndex)
        {
            return await MouseMgr.IO.ReadMCUData(iHandleIndex);
        }
        /// <summary>
        /// The DPI query is sent unchecked because the data comes back through ReadMCUData, which
        /// the helper then parses into a DPILevelDetail.
        /// </summary>
        public async static Task<DPILevelDetail> GetDpiLevelInfo(int iHandleIndex)
        {
            WaitOneIfMutexExist();
            IoCMD cmd = MouseMgr.GetDpiLevelInfo();
            await MouseMgr.IO.ExecuteCommand(iHandleIndex, cmd, false);
            var data = await MouseMgr.IO.ReadMCUData(iHandleIndex);
            DPILevelDetail dpiLevel = MouseMgr.GetDpiLevelInfo(data);
            ReleaseIfMutexExist();
            return dpiLevel;
        }
        
        public async static Task<byte> GetButtonCodeEventNumber(int iHandleIndex)
        {
            WaitOneIfMutexExist();
            // The helper's GetMultiBtn builds the request, and its overload that takes the reply
            // bytes reduces them to one byte.
            IoCMD cmd = MouseMgr.GetMultiBtn();
            await MouseMgr.IO.ExecuteCommand(iHandleIndex, cmd, false);
            var data = await MouseMgr.IO.ReadMCUData(iHandleIndex);
            byte result = MouseMgr.GetMultiBtn(data);
            ReleaseIfMutexExist();
            return result;
        }
        /// <summary>
        /// The finally releases the mutex even when building or sending the command throws, so a
        /// failure cannot leave it held.
        /// </summary>
        public async static Task<bool> SetLightingEffect(int iHandleIndex, byte[] effectStream, byte zone)
        {
            WaitOneIfMutexExist();
            bool result;
            try
            {
                IoCMD cmd = MouseMgr.SetLightingEffect(effectStream, zone);
                result = await MouseMgr.IO.ExecuteCommand(iHandleIndex, cmd, true);
            }
            finally
            {
                ReleaseIfMutexExist();
            }
            return result;

        }
        /// <summary>
        /// The helper encodes the LightingSetting for the given zone itself, instead of taking a
        /// prepared byte stream.
        /// </summary>
        public async static Task<bool> SetLightingEffect(int iHandleIndex, LightingSetting effect, byte zone)
        {
            WaitOneIfMutexExist();
            IoCMD cmd = MouseMgr.SetLightingEffect(effect, zone);
            bool result = await MouseMgr.IO.ExecuteCommand(iHandleIndex, cmd, true);
            ReleaseIfMutexExist();
            return result;
        }

        public async static Task<bool> SetSWEnable(int iHandleIndex)
        {
            WaitOneIfMutexExist();
            IoCMD cmd = MouseMgr.SetSWEnable();
            bool result = await MouseMgr.IO.ExecuteCommand(iHandleIndex, cmd, true);
            ReleaseIfMutexExist();
            return result;
        }
        public async static Task<bool> StoreSettingsToFlash(int iHandleIndex)
        {
            WaitOneIfMutexExist();
            IoCMD cmd = MouseMgr.StoreSettingsToFlash();
            bool result = await MouseMgr.IO.ExecuteCommand(iHandleIndex, cmd, true);
            ReleaseIfMutexExist();
            return result;
        }
        public async static Task<bool> RestoreSettingsToDefault(int iHandleIndex)
        {
            WaitOneIfMutexExist();
            IoCMD cmd = MouseMgr.RestoreSettingsToDefault();
            bool result = await MouseMgr.IO.ExecuteCommand(iHandleIndex, cmd, true);
            ReleaseIfMutexExist();
            return result;
        }
        public async static Task<bool> StoreMacroToFlash(int iHandleIndex, byte macroIndex)
        {
            WaitOneIfMutexExist();
            IoCMD cmd = MouseMgr.StoreMacroToFlash(macroIndex);
            bool result = await MouseMgr.IO.ExecuteCommand(iHandleIndex, cmd, true);
            ReleaseIfMutexExist();
            return result;
        }
        public async static Task<bool> RestoreMacroToDefault(int iHandleIndex)
        {
            WaitOneIfMutexExist();
            IoCMD cmd = MouseMgr.RestoreMacroToDefault();
            bool result = await MouseMgr.IO.ExecuteCommand(iHandleIndex, cmd, true);
            ReleaseIfMutexExist();
            return result;
        }
        public async static Task<bool> SetDeviceInfo(int iHandleIndex, DeviceInfo deviceInfo)
        {
            WaitOneIfMutexExist();
            IoCMD cmd = MouseMgr.SetDeviceInfo(deviceInfo);
            bool result = await MouseMgr.IO.ExecuteCommand(iHandleIndex, cmd, true);
            ReleaseIfMutexExist();
            return result;
        }

        /// <summary>
        /// The helper builds the command from both the flag and the DeviceInfo passed in.
        /// </summary>
        public async static Task<bool> SetDPIIndicator(int iHandleIndex, bool isEnable, DeviceInfo infoData)
        {
            WaitOneIfMutexExist();
            IoCMD cmd = MouseMgr.SetDPIIndicator(isEnable, infoData);
            bool result = await MouseMgr.IO.ExecuteCommand(iHandleIndex, cmd, true);
            ReleaseIfMutexExist();
            return result;
        }
        /// <summary>
        /// The mutex is released before the reply is inspected. Byte 4 decides the result: 0x00
        /// gives false, 0x01 gives true, and any other value also gives false. The reply must have
        /// at least five bytes. Example: a fifth byte of 0x02 returns false.
        /// </summary>
        public async static Task<bool> GetMarcoEnableFlag(int iHandleIndex)
        {
            WaitOneIfMutexExist();
            IoCMD cmd = MouseMgr.GetMarcoEnableFlag();
            await MouseMgr.IO.ExecuteCommand(iHandleIndex, cmd, false);
            byte[] data = await MouseMgr.IO.ReadMCUData(iHandleIndex);
            ReleaseIfMutexExist();
            if (data[4] == 0x00)
            {
                return false;
            }
            else if (data[4] == 0x01)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public async static Task<bool> SetMacroEnableFlag(int iHandleIndex, bool isEnable)
        {
            WaitOneIfMutexExist();
            IoCMD cmd = MouseMgr.SetMacroEnableFlag(isEnable);
            bool result = await MouseMgr.IO.ExecuteCommand(iHandleIndex, cmd, true);
            ReleaseIfMutexExist();
            return result;
        }
        /// <summary>
        /// The helper takes the macro index first and the handle index second, with no mutex held
        /// here.
        /// </summary>
        public async static Task<byte[]> GetMarcoData(int iHandleIndex,byte macroIndex)
        {
            return await MouseMgr.GetMacroData(macroIndex, iHandleIndex);
        }
        /// <summary>
        /// Commands go out in order under one mutex hold; after the first false the rest are
        /// skipped and false is returned, and an empty batch returns true.
        /// </summary>
        public async static Task<bool> SetMarcoData (int iHandleIndex, MacrokeyData macroData)
        {
            WaitOneIfMutexExist();
            bool result = true;
            List<IoCMD> cmdList = MouseMgr.SetMacroBatchData(macroData);
            foreach (var item in cmdList)
            {
                if (result)
                    result = await MouseMgr.IO.ExecuteCommand(iHandleIndex, item, true, 100);
            }
            ReleaseIfMutexExist();
            return result;
        }
        /// <summary>
        /// Sends the same parameterless RestoreMacroToDefault command as the single-argument
        /// overload.
        /// </summary>
        public async static Task<bool> RestoreMacroToDefault(int iHandleIndex, byte macroIndex)
        {
            WaitOneIfMutexExist();
            IoCMD cmdEnableFlag = MouseMgr.RestoreMacroToDefault();
            bool result = await MouseMgr.IO.ExecuteCommand(iHandleIndex, cmdEnableFlag, true);
            ReleaseIfMutexExist();
            return result;
        }
        #endregion
        #region Mutex
        /// <summary>
        /// ReleaseMutex throws when the calling thread does not own the mutex, so each release must
        /// run on the thread that waited.
        /// </summary>
        private static void ReleaseIfMutexExist()
        {
            if (mcuMutex != null)
            {
                mcuMutex.ReleaseMutex();
            }
        }

        private static void WaitOneIfMutexExist()
        {
            if (mcuMutex != null)
            {
                mcuMutex.WaitOne();
            }
        }
        /// <summary>
        /// Opens the named mutex if it already exists, otherwise creates it without taking
        /// ownership; either result replaces the shared field.
        /// </summary>
        private static void InitMutex(string givenMutexIdString)
        {
            if (!Mutex.TryOpenExisting(givenMutexIdString, out (mcuMutex)))
            {
                mcuMutex = new Mutex(false, givenMutexIdString);
            }
        }
        #endregion
    }
}
