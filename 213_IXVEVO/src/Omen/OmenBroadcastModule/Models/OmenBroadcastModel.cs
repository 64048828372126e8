/*
 * Describes the broadcast feature's data: OmenBroadcastModel creates one camera model and one
 * audio model when it is constructed, and StreamResolution wraps a capture format's video encoding
 * properties. StreamResolution reads width, height, frame rate and subtype from those properties,
 * and ApplyFilter decides whether the format gets a display or setting name. A format that is
 * missing or is not video leaves the wrapped properties null, so every getter falls back to 0, an
 * empty string or NaN.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.Omen.Core.Common.Extensions;
using Windows.Media.Capture.Frames;
using Windows.Media.MediaProperties;

namespace IXVEVO.Omen.OmenBroadcastModule.Models
{
    public class OmenBroadcastModel : IOmenBroadcastModel
    {
        public IVirtualCameraModel VirtualCameraModel { get ; set; }
        public IVirtualAudioModel VirtualAudioModel { get; set; }

        public OmenBroadcastModel()
        {
            VirtualCameraModel = new VirtualCameraModel();
            VirtualAudioModel = new VirtualAudioModel();
        }
    }
    /// <summary>
    /// Wraps one media format; when construction is rejected, _properties stays null and every
    /// member below checks for that.
    /// </summary>
    public class StreamResolution
    {
        readonly VideoEncodingProperties _properties;

        public StreamResolution(IMediaEncodingProperties properties)
        {
            if (properties == null)
            {
                this.LogInfo($"properties is null");
                return;
            }

            if (!(properties is VideoEncodingProperties))
            {
                this.LogInfo($"Argument is of the wrong type. Required: {typeof(VideoEncodingProperties).Name}.", nameof(properties));
                return;
            }

            _properties = properties as VideoEncodingProperties;
        }

        public uint Width
        {
            get
            {
                return (_properties != null) ? _properties.Width : 0;
            }
        }

        public uint Height
        {
            get
            {
                return (_properties != null) ? _properties.Height : 0;
            }
        }

        public uint FrameRate
        {
            get
            {
                // Integer division drops the fraction, so 30/1 gives 30, but 30000/1001 gives 29.
                // A zero denominator yields 0 instead of throwing.
                return (_properties != null && _properties.FrameRate.Denominator != 0) ? (_properties.FrameRate.Numerator / _properties.FrameRate.Denominator) : 0;
            }
        }

        public string Subtype
        {
            get
            {
                return (_properties != null) ? _properties.Subtype : "";
            }
        }

        public double AspectRatio
        {
            get
            {
                // For 1920 x 1080, 1920/1080 = 1.777... rounds to 1.78; a zero height gives NaN,
                // and rounding leaves it NaN.
                return Math.Round((Height != 0) ? ((double)Width / Height) : Double.NaN, 2);
            }
        }

        public VideoEncodingProperties EncodingProperties
        {
            get
            {
                return _properties;
            }
        }

        /// <summary>
        /// Returns a label such as "1920 x 1080 @ 60FPS", or an empty string for formats the filter
        /// rejects.
        /// </summary>
        public string GetFriendlyName()
        {
            if (_properties != null && ApplyFilter())
            {
                return $"{Width} x {Height} @ {FrameRate}FPS";
            }
            return string.Empty;
        }

        /// <summary>
        /// Same text as GetFriendlyName without the "FPS" suffix, e.g. "1280 x 720 @ 30".
        /// </summary>
        public string GetSettingName()
        {
            if (_properties != null && ApplyFilter())
            {
                return $"{Width} x {Height} @ {FrameRate}";
            }
            return string.Empty;
        }

        /// <summary>
        /// Accepts a format only if all of these hold: width is in the list, subtype is NV12 or
        /// YUY2, the truncated frame rate is exactly 30 or 60, and the format is not square. For
        /// example, a 29.97 fps format truncates to 29 and is rejected.
        /// </summary>
        private bool ApplyFilter()
        {
            var widthCandidates = new List<uint> { 640, 960, 1024, 1280, 1920, 3840 };
            var framerateCandidates = new List<uint> { 30, 60 };
            var subtypes = new List<string> { "NV12", "YUY2" };

            if (false == widthCandidates.Contains(Width))
            {
                return false;
            }
            if (subtypes.Contains(_properties?.Subtype))
            {
                if (framerateCandidates.Contains(FrameRate))
                {
                    return Width != Height;
                }
            }

            return false;
        }
    }
}
