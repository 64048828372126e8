/*
 * Declares the mouse command set, where each request method returns an IoObject. Most getters come
 * in pairs: a parameterless overload builds the request, and a same-named overload takes a byte[]
 * and returns a typed value such as DeviceInfo, DPILevelDetail, BatteryInfo or WirelessInfo.
 * Lighting can be set either from a LightingSetting or from prepared bytes, and in both cases it
 * targets a zone passed as a byte. Only GetMacroData is asynchronous and returns its bytes through
 * a Task.
 */
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Data;
using DeviceInfo = Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Data.DeviceInfo;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse
{
    public interface IMouseSDKHelper
    {
        IoObject         SetSWEnable();
        IoObject         SetDeviceInfo(DeviceInfo deviceInfo);
        IoObject         SetDpiLevelInfo(DPILevelDetail deviceInfo);
        IoObject         SetLightingEffect(LightingSetting data, byte zone);
        IoObject         SetLightingEffect(byte[] data, byte zone);
        IoObject         RestoreLightingToDefault();
        IoObject         StoreSettingsToFlash();
        IoObject         RestoreSettingsToDefault();
        IoObject         RestartLighting(byte zone);
        IoObject         StoreMacroToFlash(byte   macroIndex);
        IoObject         GetMarcoEnableFlag();
        IoObject         SetMacroEnableFlag(bool isEnable);
        IoObject         RestoreMacroToDefault(byte macroIndex);
        IoObject         SetMacroBatchData(object macroKeyData);
        /// <summary>
        /// The asynchronous method here takes both the macro slot and an int handler, and it
        /// returns bytes rather than an IoObject.
        /// </summary>
        Task<byte[]>     GetMacroData(byte macroIndex, int iHandler);
        IoObject         RestoreAllMacroToDefault();
        IoObject         GetDeviceInfo();
        DeviceInfo       GetDeviceInfo(byte[] data);
        IoObject         GetDpiLevelInfo();
        DPILevelDetail   GetDpiLevelInfo(byte[] data);
        IoObject         GetMultiBtn();
        byte             GetMultiBtn(byte[] data);
        IoObject         GetBatteryInfo();
        BatteryInfo      GetBatteryInfo(byte[] data);
        IoObject         GetWirelessStatusInfo();
        WirelessInfo     GetWirelessStatusInfo(byte[] data);
        IoObject         RegisterBatteryInfoAutoReport(int intervalSecond);
        IoObject         RegisterWirelessStatusAutoReport(bool isEnable);
        IoObject         EnterUpdateMode();
        /// <summary>
        /// Returns a ReportType classifying the input and hands back the decoded value through the
        /// out parameter typed as object, so callers must cast it according to that type.
        /// </summary>
        ReportType       AutoConvertReport(object inputData, out object outputResult);

    }
}
