/*
 * Holds the camera and audio model interfaces as two settable properties.
 */
namespace IXVEVO.Omen.OmenBroadcastModule.Models
{
    public interface IOmenBroadcastModel
    {
        IVirtualCameraModel VirtualCameraModel { get; set; }
        IVirtualAudioModel VirtualAudioModel { get; set; }
    }
}
