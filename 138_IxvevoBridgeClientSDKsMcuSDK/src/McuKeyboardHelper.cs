/*
 * Drives a keyboard microcontroller over HID through static calls that share one command helper
 * and one optional named mutex. OpenDevice must run first: it builds the helper, opens or creates
 * the mutex when the helper supplies a name, and returns the handle index that every later call
 * takes. Each feature call takes the mutex, gets one or more IoCMD packets from the helper and
 * sends them with ExecuteCommand. Queries then read the reply with ReadMCUData and parse it
 * through the helper before releasing. CloseDevice drops the helper, so OpenDevice is needed again
 * before more feature calls.
 */
using Ixvevo.Bridge.Client.SDKs.HIDSDK;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Keyboard.Data;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Macro.Data;
using Ixvevo.Bridge.Logging;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK
{
    public static class McuKeyboardHelper
    {
        /// <summary>
        /// A named system mutex, so it can serialize device access with any process that opens the
        /// same name; it stays null when the helper's name is empty, and then every wait and
        /// release below does nothing.
        /// </summary>
        private static Mutex mcuMutex = null;
        private static readonly OmenEventSource logger = OmenEventSource.Log;
        /// <summary>
        /// Created lazily by OpenDevice and cleared by CloseDevice; every feature method
        /// dereferences it, so they only work between those two calls.
        /// </summary>
        private static IKeyboardSDKHelper KbMgr = null;

        #region Device
        /// <summary>
        /// An existing helper is kept on repeated opens, but InitMutex replaces the mutex field
        /// each time. The HID open runs on the thread pool and is waited on synchronously, so the
        /// handle index is ready when the method returns.
        /// </summary>
        public async static Task<int> OpenDevice(int pid, int vid, string compareString)
        {
            if (KbMgr == null)
            {
                KbMgr = new KeyboardCommandHelper();
            }
            if(KbMgr.McuIoMutexString != string.Empty)
            {
                InitMutex(KbMgr.McuIoMutexString);
            }
            var task = Task.Run(async () => await HIDHelper.OpenDeviceAsync(pid, vid, compareString).ConfigureAwait(false));
            task.Wait();
            return task.Result;
        }
        /// <summary>
        /// Only the helper is cleared here; the mutex field is neither released nor reset.
        /// </summary>
        public async static Task<bool> CloseDevice(int iHandleIndex)
        {
            KbMgr = null;
            return await HIDHelper.CloseDeviceAsync(iHandleIndex).ConfigureAwait(false);
        }

        #endregion
        #region Feature I/O
        /// <summary>
        /// The body blocks on ExecuteCommand inside Task.Run, so WaitOne and ReleaseMutex run on
        /// the same thread-pool thread, as a Mutex requires; the finally releases even when
        /// building or sending the command throws.
        /// </summary>
        public async static Task<bool> SetKeyBoardLightingOff(int iHandleIndex, bool checkResult = true)
        {
            return await Task.Run(() =>
            {
                WaitOneIfMutexExist();
                try
                {
                    IoCMD cmd = KbMgr.SetKeyboardLightingOff();
                    return KbMgr.IO.ExecuteCommand(iHandleIndex, cmd, checkResult).GetAwaiter().GetResult();
                }
                finally
                {
                    ReleaseIfMutexExist();
                }
            });

        }
        public async static Task<bool> SetKeyBoardLightingOn(int iHandleIndex, bool checkResult = true)
        {
            WaitOneIfMutexExist();
            IoCMD cmd = KbMgr.SetKeyBoardLightingOn();
            bool result = await KbMgr.IO.ExecuteCommand(iHandleIndex, cmd, checkResult);
            ReleaseIfMutexExist();
            return result;
        }

        /// <summary>
        /// The helper splits the colour maps into a list of commands sent in order. After one send
        /// returns false the remaining ones are skipped and false is returned; an empty list
        /// returns true. Example: with three commands where the second fails, only the first two
        /// are sent.
        /// </summary>
        public async static Task<bool> SetStaticLighting(int iHandleIndex, byte[] keyMapR, byte[] keyMapG, byte[] keyMapB, bool checkResult = true)
        {
            WaitOneIfMutexExist();
            List<IoCMD> cmdList = KbMgr.SetStaticLighting(keyMapR, keyMapG, keyMapB);
            bool result = true;
            foreach (var item in cmdList)
            {
                if (result)
                    result = await KbMgr.IO.ExecuteCommand(iHandleIndex,item, checkResult);
            }
            ReleaseIfMutexExist();
            return result;
        }

        public async static Task<bool> SetLightingEffect(int iHandleIndex, LightingEffectSetting setting, bool checkResult = true)
        {
            return await Task.Run(() =>
            {
                WaitOneIfMutexExist();
                try
                {
                    IoCMD cmd = KbMgr.SetLightingEffect(setting.GetBytes());
                    return KbMgr.IO.ExecuteCommand(iHandleIndex, cmd, checkResult).GetAwaiter().GetResult();
                }
                finally
                {
                    ReleaseIfMutexExist();
                }
            });

        }
        public async static Task<bool> SetLightingEffect(int iHandleIndex, byte[] effectStream, bool checkResult = true)
        {
            WaitOneIfMutexExist();
            IoCMD cmd = KbMgr.SetLightingEffect(effectStream);
            bool result = await KbMgr.IO.ExecuteCommand(iHandleIndex, cmd, checkResult);
            ReleaseIfMutexExist();
            return result;

        }
        /// <summary>
        /// Serializes the setting and hands the bytes to the byte-array overload, which takes the
        /// mutex itself.
        /// </summary>
        public async static Task<bool> SetLightingAudioEffect(int iHandleIndex, LightingAudioEffectSetting setting)
        {
            return await SetLightingAudioEffect(iHandleIndex, setting.GetBytes());
        }
        public async static Task<bool> SetLightingAudioEffect(int iHandleIndex, byte[] effectStream)
        {
            WaitOneIfMutexExist();
            IoCMD cmd = KbMgr.SetLightingAudioEffect(effectStream);
            // Result checking is fixed on here, while the other setters in this class let the
            // caller choose it.
            bool result = await KbMgr.IO.ExecuteCommand(iHandleIndex, cmd, true);
            ReleaseIfMutexExist();
            return result;
        }

        public async static Task<bool> SetUserModeEnable(int iHandleIndex, bool checkResult = true)
        {
            WaitOneIfMutexExist();
            IoCMD cmd = KbMgr.SetUserModeEnable();
            bool result = await KbMgr.IO.ExecuteCommand(iHandleIndex, cmd, checkResult);
            ReleaseIfMutexExist();
            return result;

        }
        public async static Task<bool> SetKeyInIndexCanBeChange(int iHandleIndex, byte[] data, bool checkResult = true)
        {
            WaitOneIfMutexExist();
            IoCMD cmd = KbMgr.SetKeyInIndexCanBeChange(data);

            bool result = await KbMgr.IO.ExecuteCommand(iHandleIndex, cmd, checkResult);
            ReleaseIfMutexExist();
            return result;
        }
        public async static Task<bool> SetAllKeyCanBeChange(int iHandleIndex, bool isOn , bool checkResult = true)
        {
            WaitOneIfMutexExist();
            IoCMD cmd = KbMgr.SetAllKeyCanBeChange(isOn);
            bool result = await KbMgr.IO.ExecuteCommand(iHandleIndex, cmd, checkResult);
            ReleaseIfMutexExist();
            return result;
        }
        /// <summary>
        /// The request goes out with checking off because the answer arrives through ReadMCUData;
        /// both steps share one mutex hold, so no other mutex holder can send between the request
        /// and its reply.
        /// </summary>
        public async static Task<DeviceInfo> GetDeviceInfo(int iHandleIndex)
        {
            WaitOneIfMutexExist();
            IoCMD cmd = KbMgr.GetDeviceInfo();
            await KbMgr.IO.ExecuteCommand(iHandleIndex, cmd, false);
            var data = await KbMgr.IO.ReadMCUData(iHandleIndex);
            DeviceInfo deviceInfo = KbMgr.GetDeviceInfo(data);
            ReleaseIfMutexExist();
            return deviceInfo;
        }
        
        public async static Task<byte> GetKeyCodeEventNumber(int iHandleIndex)
        {
            WaitOneIfMutexExist();
            IoCMD cmd = KbMgr.GetKeyCodeEventNumber();
            await KbMgr.IO.ExecuteCommand(iHandleIndex, cmd, false);
            var data = await KbMgr.IO.ReadMCUData(iHandleIndex);
            // The reply is reduced to one byte by the helper's GetF24KeyCode.
            byte result = KbMgr.GetF24KeyCode(data);
            ReleaseIfMutexExist();
            return result;
        }
        public async static Task<bool> ClearF24ResultAsync(int iHandleIndex, bool checkResult = true)
        {
            WaitOneIfMutexExist();
            IoCMD cmd = KbMgr.ClearF24ResultAsync();
            bool result = await KbMgr.IO.ExecuteCommand(iHandleIndex, cmd, checkResult);
            ReleaseIfMutexExist();
            return result;
        }
        /// <summary>
        /// Calls the helper directly, with no mutex and no handle index.
        /// </summary>
        public async static Task<bool> GetMarcoEnableFlag()
        {
            return await KbMgr.GetMarcoEnableFlag();
        }
        /// <summary>
        /// The helper takes the macro index first and the handle index second, the reverse of this
        /// method's order.
        /// </summary>
        public async static Task<byte[]> GetMarcoData(int iHandleIndex, byte macroIndex)
        {
            return await KbMgr.GetMacroData(macroIndex, iHandleIndex);
        }

        /// <summary>
        /// Uses the same stop-after-first-failure rule as SetStaticLighting and passes
        /// ExecuteCommand the same 100 as SetMarcoData.
        /// </summary>
        public async static Task<bool> RestoreMacroToDefault(int iHandleIndex, byte macroIndex, bool checkResult = true)
        {
            WaitOneIfMutexExist();
            bool result = true;
            List<IoCMD> cmdList = KbMgr.RestoreMacroToDefault(macroIndex);
            foreach (var item in cmdList)
            {
                if (result)
                    result = await KbMgr.IO.ExecuteCommand(iHandleIndex, item, checkResult, 100);
            }
            ReleaseIfMutexExist();
            return result;
        }

        public async static Task<bool> SetMarcoData(int iHandleIndex, MacrokeyData macroData, bool checkResult = true)
        {
            WaitOneIfMutexExist();
            bool result = true;
            // One MacrokeyData becomes a batch of commands, all sent under a single mutex hold so
            // other senders cannot interleave with the batch.
            List<IoCMD> cmdList = KbMgr.SetMacroBatchData (macroData);
            foreach (var item in cmdList)
            {
                if (result)
                    result = await KbMgr.IO.ExecuteCommand(iHandleIndex, item, checkResult, 100); //Set Macro Needed Delay 100ms
            }
            ReleaseIfMutexExist();
            return result;
        }
        #endregion

        #region Mutex
        /// <summary>
        /// ReleaseMutex throws if the calling thread does not own the mutex, so each release must
        /// run on the thread that called WaitOneIfMutexExist.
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
        /// ownership; either way the result replaces the shared field.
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
