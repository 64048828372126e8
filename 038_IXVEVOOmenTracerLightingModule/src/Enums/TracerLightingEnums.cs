/*
 * Enumerations for the tracer lighting models: lighting modes, vitals presets, wake and sleep
 * states, zones, LED speeds, menu choices and theme commands. Enums marked with
 * StringEnumConverter are written by Json.NET as member names, so renaming one of their members
 * changes its JSON text. Enums without the attribute are written as numbers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace IXVEVO.Omen.TracerLightingModule.Enums
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum TracerLightIngMode : byte
    {
        ModeChanging = 0,
        StaticColor,
        ColorLoop,      
        SystemVitals,
        AudioPulse,
        OFF,
        Breathing,
        Blinking,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum SystemVitalsPreset : byte
    {
        Gradient1 = 0,
        Gradient2
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum WakeSleepMode : byte
    {
        None = 0,
        Wake,
        Sleep
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum AudioPulse
    {
        BASS,
        TREBLE
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum McuLedDuration
    {
        LED_RUN_SPEED_SLOW = 1,
        LED_RUN_SPEED_MEDIUM = 2,
        LED_RUN_SPEED_FAST = 3,
    }

    public enum PipeFunctionType
    {
        ResetLighting,
        StopThreadLighting
    }

    public enum ColorPicker
    {
        Basic,
        Advanced
    }

    public enum MenuMode
    {
        None,
        Animation,
        Static,
        Off
    }

    public enum ColorNumbers
    {
        COLOR_NUMBER_SINGLE_COLOR,
        COLOR_NUMBER_TWO_COLORS,
        COLOR_NUMBER_THREE_COLORS,
        COLOR_NUMBER_FOUR_COLORS,
        COLOR_NUMBER_PRESET
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum SystemVitals
    {
        CpuUtilization,
        GpuUtilization,
        CpuTemperature,
        GpuTemperature
    }

    public enum Zone : byte
    {
        None,
        Exterior,
        Interior
    }

    public enum McuThemeCmd : byte
    {
        Custom = 00,
        Galaxy = 01,
        Volcano = 02,
        Jungle = 03,
        Ocean = 04
    }
}
