using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;

namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures
{
  /// <summary>
  /// Return data from HID
  /// </summary>
  public class HIDReturnData
  {
    /// <summary>
    /// ErrorCode.
    /// </summary>
    public HeadSetErrorCode ReturnCode { get; set; }

    /// <summary>
    /// Return result.
    /// </summary>
    public object ReturnValue { get; set; }
  }
}
