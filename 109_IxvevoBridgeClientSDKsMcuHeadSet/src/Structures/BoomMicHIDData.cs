namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures
{
  /// <summary>
  /// Boom Mic HID Data
  /// </summary>
  public class BoomMicHIDData
  {
    /// <summary>
    /// Mic LED ON/OFF.
    /// </summary>
    public bool MicLEDONOFF { get; set; }

    /// <summary>
    /// Mic Beep Sound ON/OFF.
    /// </summary>
    public bool MicBeepSoundONOFF { get; set; }

    /// <summary>
    /// Mic Mute ON/OFF.
    /// </summary>
    public bool MicMuteONOFF { get; set; }
  }
}
