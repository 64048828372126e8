/*
 * Camera model contract: one async setup call returns a MediaCapture, which the two resolution
 * queries then read. The remaining void methods push settings such as effects, strengths,
 * background, resolution, preview, flip and zoom, without returning results. In VirtualCameraModel
 * each setter is forwarded over a pipe and returns before delivery, except SetIsPreview, which
 * blocks while it waits.
 */
using IXVEVO.Omen.Core.Common.VirtualCamera.Enum;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Media.Capture;

namespace IXVEVO.Omen.OmenBroadcastModule.Models
{
    public interface IVirtualCameraModel
    {
        Task<MediaCapture> InitializeCameraAsync(string cameraName);
        StreamResolution GetStreamResolution(MediaCapture mediaCapture);
        List<StreamResolution> GetSupportedStreamResolutions(MediaCapture mediaCapture);
        void SwitchCamera(Int32 index);
        void SwitchEffect(Dictionary<EffectMode, bool> effectModes);
        void ShowCameraSettings();
        void SetAllEffectsOn(bool isOn);
        void SetBlurStrength(float strength);
        void SetBgImg(String imgPath);
        void SetBackgroundEffectMode(Int32 mode);
        void SetDenoiseStrength(float strength);
        void SetSuperResMode(Int32 mode);
        void SetStreamResolution(StreamResolution resolution);
        void SetIsPreview(bool isPreview);
        void SetIsFlip(bool isFlip);
        void SetZoomSize(Int32 size);
        void SetBgStart(bool isBgStart);
    }
}
