/*
 * Holds the timing values per effect and speed that GetCommandTable sends to the device. Each
 * value is split into a high byte (value >> 8) and a low byte. Every value fits in 16 bits; for
 * example, 1312 is 0x0520, which is sent as 0x05 and 0x20. In each group, Fast is the smallest
 * value and Slow the largest. For breathing, pause and blinking, Medium is exactly double Fast and
 * Slow is triple Fast.
 */
namespace Ixvevo.Bridge.Client.SDKs.MemoryLightingSDK.Common
{
    public class Constants
    {
        // Color Cycle-Period
        public const int ColorCyclePeriod_Slow = 1312;
        public const int ColorCyclePeriod_Medium = 857;
        public const int ColorCyclePeriod_Fast = 437;

        // Breathing
        public const int BreathingTime_Fast = 2172;
        public const int BreathingTime_Medium = 4344;
        public const int BreathingTime_Slow = 6516;

        // Breath Pause
        public const int BreathPause_Fast = 150;
        public const int BreathPause_Medium = 300;
        public const int BreathPause_Slow = 450;

        // Blinking
        public const int BlinkingTime_Fast = 250;
        public const int BlinkingTime_Medium = 500;
        public const int BlinkingTime_Slow = 750;

        // Wave
        public const int WaveTime_Fast = 107;
        public const int WaveTime_Medium = 212;
        public const int WaveTime_Slow = 315;

        // Galaxy
        public const int Galaxy_Fast = 25;
        public const int Galaxy_Medium = 51;
        public const int Galaxy_Slow = 76;
    }
}
