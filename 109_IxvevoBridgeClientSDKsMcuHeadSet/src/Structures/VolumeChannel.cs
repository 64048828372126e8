using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;

namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures
{
  /// <summary>
  /// Volume Channel structure
  /// </summary>
  public struct VolumeChannel
  {
    /// <summary>
    /// The index of the volume.
    /// </summary>
    public OMENVolumeChannels ChannelIndex {get;set;}

    /// <summary>
    /// The value of the volume.
    /// </summary>
    public float ChannelValue { get; set; }
  }
}
