/*
 * Plain data holder for a device name, an effect name and a float intensity.
 */
namespace IXVEVO.Omen.Core.Common.VirtualAudio
{
  public class AudioCaptureData
  {
    public string DeviceName
    {
      get;
      set;
    }

    public string Effect
    {
      get;
      set;
    }

    public float Intensity
    {
      get;
      set;
    }
  }
}
