using Ixvevo.Bridge.Client.SDKs.McuSDK.Common;
using Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse.Data;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK.Mouse
{
    /// <summary>
    /// 滑鼠裝置各種命令
    /// </summary>
    public interface IMouseSDKHelper
    {
        /// <summary>
        /// 裝置io
        /// </summary>
        BasicIO IO { get; }

        /// <summary>
        /// 裝置的hid mutex
        /// </summary>
        string McuIoMutexString { get; }

        /// <summary>
        /// Software Enable Settings
        /// </summary>
        IoCMD SetSWEnable();

        /// <summary>
        /// 設定DPI resolution
        /// </summary>
        /// <param name="deviceInfo"></param>
        IoCMD SetDeviceInfo(DeviceInfo deviceInfo);

        /// <summary>
        /// 設置DPI UI顯示
        /// </summary>
        /// <param name="isEnable">true : 當前DPI對應燈號亮 false : 當前DPI對應燈號滅</param>
        /// <param name="deviceInfo"></param>
        /// <returns></returns>
        IoCMD SetDPIIndicator(bool isEnable, DeviceInfo deviceInfo);

        /// <summary>
        /// 設定相關燈號行為
        /// </summary>
        /// <param name="data">資料</param>
        /// <param name="zone">Logo or Wheel</param>
        IoCMD SetLightingEffect(LightingSetting data, byte zone);

        /// <summary>
        /// 設定相關燈號行為
        /// </summary>
        /// <param name="data">即時資料</param>
        /// <param name="zone">Logo or Wheel</param>
        IoCMD SetLightingEffect(byte[] data, byte zone);

        /// <summary>
        /// 將燈光設定恢復預設
        /// </summary>
        IoCMD RestoreLightingToDefault();

        /// <summary>
        /// 將設定存入flash
        /// </summary>
        IoCMD StoreSettingsToFlash();

        /// <summary>
        /// 將設定恢復至預設
        /// </summary>
        IoCMD RestoreSettingsToDefault();

        /// <summary>
        /// 將當前macro存至flash
        /// </summary>
        IoCMD StoreMacroToFlash(byte macroIndex);

        /// <summary>
        /// 取得當前macro enable的狀態
        /// </summary>
        IoCMD GetMarcoEnableFlag();

        /// <summary>
        /// 設定macro enable的狀態 true : enable, false : disable
        /// </summary>
        IoCMD SetMacroEnableFlag(bool isEnable);

        /// <summary>
        /// 將 macro 恢復預設
        /// </summary>
        IoCMD RestoreMacroToDefault();

        /// <summary>
        /// 設定macro
        /// </summary>
        /// <param name="macroKeyData">macroKeyData</param>
        List<IoCMD> SetMacroBatchData(object macroKeyData);

        /// <summary>
        /// 取得 當前macro 內容
        /// </summary>
        Task<byte[]> GetMacroData(byte macroIndex, int iHandler);
        
        /// <summary>
        /// 取得裝置資訊
        /// </summary>
        IoCMD GetDeviceInfo();

        /// <summary>
        /// 取得裝置資訊
        /// </summary>
        DeviceInfo GetDeviceInfo(byte[] data);

        /// <summary>
        /// 取得當前DPI值
        /// </summary>
        IoCMD GetDpiLevelInfo();

        /// <summary>
        /// 取得當前DPI值
        /// </summary>
        DPILevelDetail GetDpiLevelInfo(byte[] data);

        /// <summary>
        /// 取得 Multi btn 當前值
        /// </summary>
        IoCMD GetMultiBtn();

        /// <summary>
        /// 取得 Multi btn 當前值
        /// </summary>
        byte GetMultiBtn(byte[] data);
    }
}
