/*
 * Declares the mouse pad command set, where each request method returns an IoObject and a
 * same-named overload decodes a byte[] into a typed value such as PowerSource, ChargingStatus or
 * AutoReportStatus. Setters take enum arguments, and the auto-report setter also takes a speed
 * byte. Lighting calls address a zone as a byte and cover reading, setting, storing to flash and
 * syncing.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Data;
using DeviceInfo = Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Data.DeviceInfo;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Enum;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Structs;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad
{
    public interface IMousePadSDKHelper
    {
        IoObject SetSWEnable();
        IoObject GetDeviceInfo();
        DeviceInfo GetDeviceInfo(byte[] data);
        IoObject GetPowerSource();
        PowerSource GetPowerSource(byte[] data);
        IoObject GetChargingOnOff();
        ChargingOnOff GetChargingOnOff(byte[] data);
        IoObject SetChargingOnOff(ChargingOnOff chargingOnOff);
        IoObject GetIndicatorState();
        IndicatorState GetIndicatorState(byte[] data);
        IoObject GetChargingStatus();
        ChargingStatus GetChargingStatus(byte[] data);
        IoObject GetAutoReportStatus();
        AutoReportStatus GetAutoReportStatus(byte[] data);
        IoObject SetAutoReportState(AutoReportMode autoReportState, byte speed);
        IoObject GetLightingEffect(byte zone);
        IoObject SetLightingEffect(LightingSetting data, byte zone);
        IoObject SetLightingEffect(byte[] data, byte zone);
        IoObject StoreLightingToFlash(byte zone);
        IoObject SyncLighting(byte zone);
        IoObject RestoreLightingToDefault();
        IoObject RestoreAllToDefault();

        /// <summary>
        /// Reports the kind of input it classified and passes the decoded value out as an object,
        /// so callers cast it by the returned ReportType.
        /// </summary>
        ReportType AutoConvertReport(object inputData, out object outputResult);
    }
}
