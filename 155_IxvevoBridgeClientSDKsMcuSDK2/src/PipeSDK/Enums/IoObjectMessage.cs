namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.PipeSDK.Enums
{
    /// <summary>
    /// Values 0 and 1 come from the device thread, and 2 and 3 come from the device monitor.
    /// </summary>
    public enum IoObjectMessage : byte
    {
        //Fill by HID device thread
        ResultReport = 0,
        AutoReport = 1,

        //Fill by DEvice Device Monitor
        DeviceOpenFailed = 2,
        DeviceLost = 3,
    }
}
