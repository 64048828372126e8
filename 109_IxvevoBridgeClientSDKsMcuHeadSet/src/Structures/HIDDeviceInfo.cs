namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures
{
  /// <summary>
  /// HID device information.
  /// </summary>
  internal class HIDDeviceInfo
  {
    /// <summary>
    /// HID device handle.
    /// </summary>
    public int HIDHandle { get; set; }

    /// <summary>
    /// Device PID.
    /// </summary>
    public int PID { get; set; }

    /// <summary>
    /// Device VID.
    /// </summary>
    public int VID { get; set; }

    /// <summary>
    /// Compare string.
    /// </summary>
    public string CompareString { get; set; }
  }
}
