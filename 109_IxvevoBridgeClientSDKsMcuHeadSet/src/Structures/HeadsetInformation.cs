using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;

namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures
{
  /// <summary>
  /// Headset information
  /// </summary>
  public class HeadsetInformation
  {
    /// <summary>
    /// GUID Array Key.
    /// </summary>
    public int HIDIndex { get; set; }

    /// <summary>
    /// Headset PID.
    /// </summary>
    public int PID { get; set; }

    /// <summary>
    /// Headset VID.
    /// </summary>
    public int VID { get; set; }

    /// <summary>
    /// Compare string.
    /// </summary>
    public string CompareString { get; set; }

    /// <summary>
    /// Headset Type.
    /// </summary>
    public OMENHeadsets HeadsetType { get; set; }
  }
}
