/*
 * Connects the broadcast UI to a camera helper behind a named pipe. Camera discovery and
 * resolution queries run locally through Windows.Media.Capture, and InitializeCameraAsync produces
 * the MediaCapture that the two resolution methods read. Every setter funnels into SendCommand,
 * which serializes its argument to JSON and sends it on a pool task, so setters return before
 * delivery. SetIsPreview alone waits, polling a flag in shared profile storage.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.VirtualCamera;
using IXVEVO.Omen.Core.Common.VirtualCamera.Enum;
using Newtonsoft.Json;
using S = IXVEVO.Omen.Core.Common.PipeUtility;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Windows.Media.Capture;
using Windows.Media.Capture.Frames;
using Windows.System;
using Task = System.Threading.Tasks.Task;

namespace IXVEVO.Omen.OmenBroadcastModule.Models
{
    public class VirtualCameraModel : IVirtualCameraModel
    {
        /// <summary>
        /// Static, so all instances share one client; the name ends in the process's session id, so
        /// each Windows session uses its own pipe.
        /// </summary>
        private static readonly S.PipeClientV2 _pipeClient = new S.PipeClientV2(
            $"IXVEVO.Omen.Background.VirtualCamera{Process.GetCurrentProcess().SessionId}");
        /// <summary>
        /// Profile storage named "VirtualCamera"; its IsPreview flag is the handshake that
        /// SetIsPreview waits on.
        /// </summary>
        private readonly StorageHelper _storageHelper =
            new StorageHelper(Features.Services.Profiles.Common.ProfileService.ProfileFactory.CreateProfileStorage("VirtualCamera"));

        public VirtualCameraModel()
        {
        }

        /// <summary>
        /// Initialize the camera to capture
        /// </summary>
        public async Task<MediaCapture> InitializeCameraAsync(string cameraName)
        {
            this.LogInfo($"InitializeCameraAsync(), cameraName = {cameraName}", nameof(InitializeCameraAsync));
            MediaCapture captureManager = null;
            try
            {
                // Only groups exposing a color source are kept, so an infrared-only group is never
                // matched; each group keeps its first color source.
                var groups = await MediaFrameSourceGroup.FindAllAsync();

                var sourceGroups = groups
                    .Select(g => new
                    {
                        Group = g,
                        SourceInfo = g.SourceInfos.FirstOrDefault(i => i.SourceKind == MediaFrameSourceKind.Color)
                    })
                    .Where(g => g.SourceInfo != null)
                    .ToList();

                this.LogInfo($"InitializeCameraAsync(), sourceGroups.Count = {sourceGroups.Count}", nameof(InitializeCameraAsync));

                // With no color-capable group, null is returned without an exception.
                if (sourceGroups.Count > 0)
                {
                    // Exact, case-sensitive DisplayName comparison; if several groups match, the
                    // first one wins.
                    var selectedSource = sourceGroups.Find(x => x.Group.DisplayName == cameraName);
                    this.LogInfo($"InitializeCameraAsync(), selectedSource.Group.DisplayName = {selectedSource.Group.DisplayName}", nameof(InitializeCameraAsync));

                    captureManager = new MediaCapture();
                    // Exclusive control is requested so device settings can be changed; the
                    // capture is video only, with frames in CPU memory.
                    MediaCaptureInitializationSettings settings = new MediaCaptureInitializationSettings()
                    {
                        SourceGroup = selectedSource.Group,
                        SharingMode = MediaCaptureSharingMode.ExclusiveControl,
                        StreamingCaptureMode = StreamingCaptureMode.Video,
                        MemoryPreference = MediaCaptureMemoryPreference.Cpu
                    };

                    await captureManager.InitializeAsync(settings);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and the partly created capture is disposed, so callers get
                // either a ready capture or null.
                this.LogError($"InitializeCameraAsync failed: {ex.Message}", nameof(InitializeCameraAsync));
                if (captureManager != null)
                {
                    captureManager.Dispose();
                    captureManager = null;
                }
            }

            // A non-null capture belongs to the caller, who must dispose it.
            return captureManager;
        }

        /// <summary>
        /// Get stream resolution
        /// </summary>
        public StreamResolution GetStreamResolution(MediaCapture mediaCapture)
        {
            var resolution = new StreamResolution(mediaCapture?.VideoDeviceController?.GetMediaStreamProperties(Windows.Media.Capture.MediaStreamType.VideoPreview));
            return resolution;
        }

        /// <summary>
        /// Get supported stream resolutions
        /// </summary>
        public List<StreamResolution> GetSupportedStreamResolutions(MediaCapture mediaCapture)
        {
            this.LogInfo($"GetSupportedStreamResolutions()", nameof(GetSupportedStreamResolutions));

            // Tried in this order; the first subtype with any match supplies the whole result, and
            // the other subtype is ignored.
            List<string> PreferredTypes = new List<string>() // Use by webcam
            {
                "NV12",
                "YUY2"
            };

            List<StreamResolution> resolutions = null;
            // Largest pixel count first, then highest frame rate, e.g. 1920x1080@30, then
            // 1920x1080@15, then 1280x720@60. Null if mediaCapture or its controller is null.
            var streamProperties = mediaCapture?.VideoDeviceController?.GetAvailableMediaStreamProperties(Windows.Media.Capture.MediaStreamType.VideoPreview)
                .Select(x => new StreamResolution(x))
                .OrderByDescending(x => x.Height * x.Width)
                .ThenByDescending(x => x.FrameRate);

            foreach (string subtype in PreferredTypes)
            {
                var prop = streamProperties?.Where(x => x.Subtype == subtype);
                if(prop?.Count() > 0)
                {
                    resolutions = prop.ToList();
                    break;
                }
            }

            // Null, not an empty list, when neither NV12 nor YUY2 entries exist.
            return resolutions;
        }

        /// <summary>
        /// Send the command to helper by pipe
        /// </summary>
        private void SendCommand(PipeCommand command, object data = null)
        {
            // Not awaited, so the caller returns at once and a failed send never reaches it.
            Task.Run(async () =>
            {
                // FuncType is the command's integer value; SwitchCamera(2) sends "2", and commands
                // without data send "null".
                var msg = new S.PerseusRevMsg
                {
                    FuncType = (int)command,
                    SendParameter = JsonConvert.SerializeObject(data)
                };

                await _pipeClient.SendMsgAsync(msg);
            });
        }

        public void SwitchCamera(int index)
        {
            SendCommand(PipeCommand.SwitchCamera, index);
        }

        public void SwitchEffect(Dictionary<EffectMode, bool> effectModes)
        {
            SendCommand(PipeCommand.SwitchEffect, effectModes);
        }

        public void ShowCameraSettings()
        {
            SendCommand(PipeCommand.ShowCameraSettings);
        }

        public void SetAllEffectsOn(bool isOn)
        {
            SendCommand(PipeCommand.SetCompModeOn, isOn);
        }

        public void SetBlurStrength(float strength)
        {
            SendCommand(PipeCommand.SetBlurStrength, strength);
        }

        public void SetBgImg(string imgPath)
        {
            SendCommand(PipeCommand.SetBgImg, imgPath);
        }

        public void SetBackgroundEffectMode(int mode)
        {
            SendCommand(PipeCommand.SetMode, mode);
        }

        public void SetDenoiseStrength(float strength)
        {
            SendCommand(PipeCommand.SetDenoiseStrength, strength);
        }

        public void SetSuperResMode(int mode)
        {
            SendCommand(PipeCommand.SetModeSuperRes, mode);
        }

        public void SetStreamResolution(StreamResolution resolution)
        {
            // Sent as text, e.g. 1920, 1080 and 30 give "1920x1080@30".
            SendCommand(PipeCommand.SetResolution, $"{resolution.Width}x{resolution.Height}@{resolution.FrameRate}");
        }

        public void SetIsPreview(bool isPreview)
        {
            const int timeoutCountDown = 100;  // 100 * 10 = 1000 ms
            // The lock serializes concurrent SetIsPreview calls around the shared flag.
            lock (this)
            {
                // Raised before sending, since the send runs on a pool task that may finish before
                // polling starts.
                _storageHelper.IsPreview = true;        // This flag for another thread to know the preview stopping when helper is done.
                SendCommand(PipeCommand.SetIsPreview, isPreview);
                // Ends when another thread clears IsPreview or after 100 checks; a timeout returns
                // silently, and the calling thread stays blocked the whole time.
                for (int i = timeoutCountDown; _storageHelper.IsPreview && i > 0; i--)
                {
                    System.Threading.Thread.Sleep(10);  // 10 ms
                }
            }
        }

        public void SetIsFlip(bool isFlip)
        {
            SendCommand(PipeCommand.SetIsFlip, isFlip);
        }

        public void SetZoomSize(int size)
        {
            SendCommand(PipeCommand.SetZoomSize, size);
        }

        public void SetBgStart(bool isBgStart)
        {
            // Start and stop are separate commands, though the flag itself still travels as the
            // payload.
            if(isBgStart)
            {
                SendCommand(PipeCommand.BgStart, isBgStart);
            }
            else
            {
                SendCommand(PipeCommand.BgStop, isBgStart);
            }
        }

    }
}
