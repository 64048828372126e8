/*
 * Declares byte-exact layouts for the colour, audio, performance and fan records exchanged with
 * the lighting controller, and the command and mode byte codes placed in each request. Every
 * struct uses explicit one-byte offsets, so each field's position in memory is fixed by its offset
 * rather than left to the runtime. The helper methods fill the colour structs, pick a CommandType
 * and CommandMode for each call, and fill LEDFanInfo from a read buffer.
 */
using Ixvevo.Bridge.Client.Error;
using Ixvevo.Bridge.Client.SDKs.HIDSDK;
using Ixvevo.Bridge.Logging;
using System.Runtime.InteropServices;
using TyphonChasisLightingSDK.Enums;

namespace TyphonChasisLightingSDK
{
    [StructLayout(LayoutKind.Explicit)]
    public partial struct LedAudioZoneColorInfo
    {
        /// <summary>
        /// Eight bytes: treble colour and brightness at offsets 0 to 3, bass colour and brightness
        /// at 4 to 7, matching the ArraySizeUsed of 8 that the first SetAudioMode overload sends.
        /// </summary>
        [System.Runtime.InteropServices.FieldOffset(0)]
        public byte TrebleColorR;
        [System.Runtime.InteropServices.FieldOffset(1)]
        public byte TrebleColorG;
        [System.Runtime.InteropServices.FieldOffset(2)]
        public byte TrebleColorB;
        [System.Runtime.InteropServices.FieldOffset(3)]
        public byte TrebleBrightness;
        [System.Runtime.InteropServices.FieldOffset(4)]
        public byte BassColorR;
        [System.Runtime.InteropServices.FieldOffset(5)]
        public byte BassColorG;
        [System.Runtime.InteropServices.FieldOffset(6)]
        public byte BassColorB;
        [System.Runtime.InteropServices.FieldOffset(7)]
        public byte BassBrightness;
    }

    /// <summary>
    /// Four bytes per entry; ConvertLedAudioArrayToBytes copies the fields in this same R, G, B,
    /// Volume order, so entry n lands at bytes 4n to 4n+3.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct LedAudioZoneColorInfoV2
    {
        [System.Runtime.InteropServices.FieldOffset(0)]
        public byte ColorR;
        [System.Runtime.InteropServices.FieldOffset(1)]
        public byte ColorG;
        [System.Runtime.InteropServices.FieldOffset(2)]
        public byte ColorB;
        [System.Runtime.InteropServices.FieldOffset(3)]
        public byte Volume;
    }

    /// <summary>
    /// One three-byte colour; the colour-show packing counts every entry as three bytes, which is
    /// where stage size times 3 comes from.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct LedZoneColorInfo
    {
        [System.Runtime.InteropServices.FieldOffset(0)]
        public byte Red;
        [System.Runtime.InteropServices.FieldOffset(1)]
        public byte Green;
        [System.Runtime.InteropServices.FieldOffset(2)]
        public byte Blue;
    }

    /// <summary>
    /// Three bytes per entry, handed to Split by SetPerformanceMode as that request's zone data.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct LedPerformanceZoneColorInfo
    {
        [System.Runtime.InteropServices.FieldOffset(0)]
        public byte Value;
        [System.Runtime.InteropServices.FieldOffset(1)]
        public byte Preset;
        [System.Runtime.InteropServices.FieldOffset(2)]
        public byte Group;
    }
}

namespace Ixvevo.Bridge.Client.SDKs.TyphonChasisLightingSDK
{
    /// <summary>
    /// Two-byte pair filled by GetArgbPortInfo from consecutive response bytes: zone number first,
    /// LedNumber second.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct LEDFanInfo
    {
        [System.Runtime.InteropServices.FieldOffset(0)]
        public byte ZoneNumber;
        [System.Runtime.InteropServices.FieldOffset(1)]
        public byte LedNumber;
    }
}

namespace TyphonChasisLightingSDK.Enums
{
    /// <summary>
    /// Command byte of a request; SetPerLedCommand and GetFWVersionCommand also write it by hand at
    /// offset 1. Values are not in numeric order, so match on value, not position.
    /// </summary>
    public enum CommandType : byte
    {
        GET_ZONE_INFO = 0x11,
        SET_ZONE_INFO = 0x12,
        SET_PER_LED_INFO = 0x13,
        GET_ARGB_PORT_INFO = 0x14,
        GET_ARGBGEN2ID = 0x19,
        GET_FWID_INFO = 0x20,
        GET_FAN_INFO = 0x15,
        SET_FAN_INFO = 0x16
    }

    /// <summary>
    /// Mode byte chosen per helper method; the animation modes run 0x06 to 0x0a, while 0x20 and
    /// 0x21 sit apart from the lighting modes.
    /// </summary>
    public enum CommandMode : byte
    {
        STATIC_COLOR_MODE = 0x01,
        COLOR_SHOW_MODE = 0x02,
        SYSTEM_MONITOR_MODE = 0x03,
        AUDIO_MONITOR_MODE = 0x04,
        LIGHTING_OFF_MODE = 0x05,
        ANIMATION_BREATHING_MODE = 0x06,
        ANIMATION_COLOR_CYCLE_MODE = 0x07,
        ANIMATION_BLINKING_MODE= 0x08,
        ANIMATION_WAVE_MODE= 0x09,
        ANIMATION_SPIRAL_MODE = 0x0a,
        FAN_SPEED = 0x20,
        FAN_DUTY_CYCLE = 0x21,
    }
}
