/*
 * Enumerations listing the selectable lighting animation themes, animation types, system-vitals
 * gradient presets, and the GPU readings (utilization, temperature) an animation can follow.
 */
namespace IXVEVO.Omen.Background.TuringBg.Enums;

public enum AnimationTheme
{
    Galaxy,
    Volcano,
    Jungle,
    Ocean,
    Unicorn,
    Custom,
    Arcane,
    None,
}

public enum AnimationType
{
    Breathing,
    ColorCycle,
    AudioPulse,
    SystemVitals,
    Blinking,
    Wave
}

public enum SystemVitalsPreset
{
    Gradient1,
    Gradient2
}

public enum SystemVitals
{
    GpuUtilization,
    GpuTemperature
}
