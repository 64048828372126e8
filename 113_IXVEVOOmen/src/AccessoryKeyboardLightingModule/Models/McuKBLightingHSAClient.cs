/*
 * Wraps keyboard commands sent through McuKeyboardHelper so callers get plain results instead of
 * exceptions. Every public method catches any exception, reports it as an "RpcCallEvent" tagged
 * with the method name, and returns false, 0 or the enum default. Methods that take a handle index
 * expect one from GetKeyboardHidHandler and treat zero or below as no open device; in that case
 * they return the failure value without calling the helper. GetKeyCodeEventNumber and
 * ClearF24ResultAsync instead open and close their own handle around a single query. Lighting
 * changes switch the keyboard lighting on before they send colour or effect data.
 */
using Ixvevo.Bridge.Client.SDKs;
using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using System.Threading.Tasks;


namespace IXVEVO.Omen.AccessoryKeyboardLightingModule.Models
{
    public class McuKBLightingHSAClient
    {
        /// <summary>
        /// Returns only the effect command's result. The lighting-on call before it is awaited, but
        /// its result is discarded, so a failed switch-on is not reported here.
        /// </summary>
        public async Task<bool> SetLightingEffect(int handleIndex, byte[] inputData)
        {
            try
            {
                if (handleIndex <= 0)
                    return false;

                await McuKeyboardHelper.SetKeyBoardLightingOn(handleIndex);
                return await McuKeyboardHelper.SetLightingEffect(handleIndex, inputData);
            }
            catch (System.Exception e)
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "SetLightingEffect: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns the handle index from OpenDevice, which the other methods take as handleIndex.
        /// An exception yields 0, the same value those methods reject as invalid. Unlike the other
        /// methods, this one also writes failures to the local error log.
        /// </summary>
        public async Task<int> GetKeyboardHidHandler(int pid, int vid, string compare)
        {
            try
            {
                return await McuKeyboardHelper.OpenDevice(pid, vid, compare);
            }
            catch (System.Exception e)
            {
                this.LogError("McuKBLightingHSAClient (GetKeyboardHidHandler): " + e.Message);
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "McuKBLightingHSAClient (GetKeyboardHidHandler): " + e.Message);
                return 0;
            }
        }

        public async Task<bool> CloseKeyboardHidHandler(int handleIndex)
        {
            try
            {
                if (handleIndex <= 0)
                    return false;
                return await McuKeyboardHelper.CloseDevice(handleIndex);
            }
            catch (System.Exception e)
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "CloseKeyboardHidHandler: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// flag is overwritten by each awaited command, so the returned value reflects only the
        /// last command sent. That is SetStaticLighting when user mode is off, or the closing
        /// SetAllKeyCanBeChange(false) when it is on.
        /// </summary>
        public async Task<bool> SetKeyColor(int handleIndex, byte[] colorR, byte[] colorG, byte[] colorB, bool enabelUersMode)
        {
            bool flag = false;

            try
            {
                if (handleIndex <= 0)
                    return flag;

                flag = await McuKeyboardHelper.SetKeyBoardLightingOn(handleIndex);

                // With user mode requested, the order is lighting on, user mode enable, all keys
                // changeable, static colours, then keys locked again. There is a 50 ms wait
                // between the steps, and the colour arrays pass to the helper unchanged.
                if (enabelUersMode)
                {
                    Task.Delay(50).Wait();
                    flag = await McuKeyboardHelper.SetUserModeEnable(handleIndex);
                    Task.Delay(50).Wait();
                    flag = await McuKeyboardHelper.SetAllKeyCanBeChange(handleIndex, true);
                    Task.Delay(50).Wait();
                }

                flag = await McuKeyboardHelper.SetStaticLighting(handleIndex, colorR, colorG, colorB);

                // Re-locks the keys only after the colours are written. If SetStaticLighting
                // throws, this step is skipped and false is returned.
                if (enabelUersMode)
                {
                    Task.Delay(50).Wait();
                    flag = await McuKeyboardHelper.SetAllKeyCanBeChange(handleIndex, false);
                }

            }
            catch (System.Exception e)
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "SetKeyColor: " + e.Message);
                return false;
            }

            return flag;
        }

        public async Task<bool> SetKeyOff(int handleIndex)
        {
            try
            {
                if (handleIndex <= 0)
                    return false;
                return await McuKeyboardHelper.SetKeyBoardLightingOff(handleIndex);
            }
            catch (System.Exception e)
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "SetKeyOff: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Casts the device's raw language byte to KeyboardLanguage. A C# enum cast does not check
        /// the value, so an unlisted byte gives an unnamed enum value rather than an error. Failure
        /// gives default(KeyboardLanguage), the value 0.
        /// </summary>
        public async Task<KeyboardLanguage> GetKeyboardLanguage(int handleIndex)
        {
            try
            {
                if (handleIndex <= 0)
                    return default(KeyboardLanguage);

                DeviceInfo deviceInfo = await McuKeyboardHelper.GetDeviceInfo(handleIndex);

                return (KeyboardLanguage)deviceInfo._languageCode;
            }
            catch (System.Exception e)
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "GetKeyboardLanguage: " + e.Message);
                return default(KeyboardLanguage);
            }
        }

        /// <summary>
        /// Runs the same device query as GetKeyboardLanguage but returns the byte as is, with 0 on
        /// failure.
        /// </summary>
        public async Task<byte> GetLanguageByteData(int handleIndex)
        {
            try
            {
                if (handleIndex <= 0)
                    return 0;

                DeviceInfo deviceInfo = await McuKeyboardHelper.GetDeviceInfo(handleIndex);

                return deviceInfo._languageCode;
            }
            catch (System.Exception e)
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "GetLanguageByteData: " + e.Message);
                return 0;
            }
        }

        /// <summary>
        /// Opens the device by pid, vid and compare string, reads the value, then closes it and
        /// ignores the close result. It returns 0 both when opening fails and on any exception.
        /// </summary>
        public async Task<byte> GetKeyCodeEventNumber(int pid, int vid, string compare)
        {
            try
            {
                int handleIndex = await McuKeyboardHelper.OpenDevice(pid, vid, compare);
                if (handleIndex <= 0)
                    return 0;

                byte eventNumber = await McuKeyboardHelper.GetKeyCodeEventNumber(handleIndex);

                await McuKeyboardHelper.CloseDevice(handleIndex);

                return eventNumber;
            }
            catch (System.Exception e)
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "GetKeyCodeEventNumber: " + e.Message);
                return 0;
            }
        }

        public async Task<bool> ClearF24ResultAsync(int pid, int vid, string compare)
        {
            try
            {
                int handleIndex = await McuKeyboardHelper.OpenDevice(pid, vid, compare);
                if (handleIndex <= 0)
                    return false;

                bool result = await McuKeyboardHelper.ClearF24ResultAsync(handleIndex);

                await McuKeyboardHelper.CloseDevice(handleIndex);

                return result;
            }
            catch (System.Exception e)
            {
                VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "ClearF24ResultAsync: " + e.Message);
                return false;
            }
        }
    }
}
