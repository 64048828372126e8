/*
 * Shared volume range of 0 to 100 and 300 ms delays for volume and audio mode changes.
 */
namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Models
{
    public class Consts
    {
        public const float VOLUME_VALUE_MAX = 100.0F;

        public const float VOLUME_VALUE_MIN = 0.0F;

        public const int VolumeDelayTime = 300;    //  ms
        public const int AudioModeDelayTime = 300;    //  ms
    }
}
