/*
 * Three boom mic switches. In the boom mic command, each true value becomes a 0x01 byte of its
 * own.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Headset.Structures
{
    public class BoomMicHIDData
    {
        public bool MicLEDONOFF { get; set; }
        public bool MicBeepSoundONOFF { get; set; }
        public bool MicMuteONOFF { get; set; }
    }
}
