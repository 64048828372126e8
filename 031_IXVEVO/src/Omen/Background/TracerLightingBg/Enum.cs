/*
 * Defines the enumerations used for lighting zones, lighting and wake/sleep modes, audio pulse
 * bands, system-vitals sources and presets, MCU themes, menu modes and LED run speeds. Those
 * marked with StringEnumConverter are written by Json.NET as member names, while AudioPulse,
 * McuThemeCmd, MenuMode and Zone are written as numbers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace IXVEVO.Omen.Background.TracerLightingBg
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum WakeSleepMode : byte
    {
        None = 0,
        /// <summary>
        /// Implicit values continue from None, so Wake is 1 and Sleep is 2.
        /// </summary>
        Wake,
        Sleep,
    }
    [JsonConverter(typeof(StringEnumConverter))]
    public enum TracerLightIngMode : byte
    {
        ModeChanging = 0,
        StaticColor,
        ColorLoop,
        SystemVitals,
        AudioPulse,
        /// <summary>
        /// Values follow declaration order (OFF is 5), so inserting a member renumbers every member
        /// after it.
        /// </summary>
        OFF,
        Breathing,
        Blinking,
    }
    public enum AudioPulse
    {
        BASS = 0,
        TREBLE,
    }
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SystemVitals
    {
        CpuUtilization = 0,
        GpuUtilization,
        CpuTemperature,
        GpuTemperature
    }
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SystemVitalsPreset : byte
    {
        None = 0,
        Gradient1,
        Gradient2,
    }
    public enum McuThemeCmd : byte
    {
        Custom = 0,
        Galaxy,
        Volcano,
        Jungle,
        Ocean,
    }
    public enum MenuMode
    {
        None,
        Animation,
        Static,
        Off,
    }
    [JsonConverter(typeof(StringEnumConverter))]
    public enum McuLedDuration : int 
    { 
        /// <summary>
        /// Numbering starts at 1, so the default value 0 is not a named speed.
        /// </summary>
        LED_RUN_SPEED_SLOW = 1, 
        LED_RUN_SPEED_MEDIUM = 2, 
        LED_RUN_SPEED_FAST = 3, 
    }
    public enum Zone : byte
    {
        None = 0,
        Exterior,
        Interior,
    }
}
