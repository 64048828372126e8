/*
 * Contract for a vendor-specific mouse helper. Its setters build IoCMD packets for the caller to
 * send to the device. Its getters parse raw byte replies into device info and DPI level details.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Common
{
    public interface IMouseSDKHelper
    {
        IoCMD SetDeviceInfo(DeviceInfo deviceInfo);

        IoCMD SetDPIIndicator(bool isEnable);

        IoCMD SetLightingEffect(LightingSetting data, byte zone);

        IoCMD SetLightingEffect(byte[] data, byte zone);

        IoCMD StoreToFlash();

        IoCMD RestoreDefaultSetting();

        DeviceInfo GetDeviceInfo(byte[] data);

        DPILevelDetail GetDpiLevelInfo(byte[] data);
         
        string GetVendorName();
    }
}
