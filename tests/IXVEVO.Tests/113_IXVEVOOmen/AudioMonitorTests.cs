using System;
using IXVEVO.Omen.Core.Common;
using Xunit;

namespace IXVEVO.Tests.CoreCommon
{
    public class AudioMonitorTests
    {
        /// <summary>
        /// Interleaved stereo samples of a sine at the given frequency and amplitude.
        /// </summary>
        private static float[] Sine(double frequency, double amplitude, int sampleRate, int frames)
        {
            var samples = new float[frames * 2];
            for (int i = 0; i < frames; i++)
            {
                samples[2 * i] = samples[2 * i + 1] = (float)(amplitude * Math.Sin(2 * Math.PI * frequency * i / sampleRate));
            }
            return samples;
        }

        [Fact]
        public void Levels_FollowTheBandThatPlays_AndSilenceReadsZero()
        {
            var bassMonitor = new AudioMonitor();
            var bass = Sine(80, 0.5, 48000, 4800);
            bassMonitor.ProcessSamples(bass, bass.Length, 2, 48000);
            Assert.InRange(bassMonitor.LowValue, 80, 100);
            Assert.InRange(bassMonitor.HighValue, 0, 10);

            var trebleMonitor = new AudioMonitor();
            var treble = Sine(8000, 0.5, 48000, 4800);
            trebleMonitor.ProcessSamples(treble, treble.Length, 2, 48000);
            Assert.InRange(trebleMonitor.HighValue, 80, 100);
            Assert.InRange(trebleMonitor.LowValue, 0, 10);

            // The first silent block still holds the filters' ring-down; the next reads zero.
            var silence = new float[9600];
            trebleMonitor.ProcessSamples(silence, silence.Length, 2, 48000);
            trebleMonitor.ProcessSamples(silence, silence.Length, 2, 48000);
            Assert.Equal(0, trebleMonitor.LowValue);
            Assert.Equal(0, trebleMonitor.HighValue);
        }

        /// <summary>
        /// Two lighting plug-ins that give no file path, as 115 and 031 call it: each is known by
        /// its own source file (the #line directives stand for the two files).
        /// </summary>
        [Fact]
        public void EachUserKeepsMonitoringOnUntilItSwitchesItOff()
        {
            var monitor = new AudioMonitor();
            DaisyChainLighting(monitor, true);
            TracerLighting(monitor, true);

            // A second off (080's stop repeats it) takes away no other user's on.
            DaisyChainLighting(monitor, false);
            DaisyChainLighting(monitor, false);
            Assert.True(monitor.IsMonitoring);

            TracerLighting(monitor, false);
            Assert.False(monitor.IsMonitoring);
        }

#line 1 "DaisyChainLightingControl.cs"
        private static void DaisyChainLighting(AudioMonitor monitor, bool on) => monitor.SetAudioMonitor(on);
#line 1 "TracerLightingControl.cs"
        private static void TracerLighting(AudioMonitor monitor, bool on) => monitor.SetAudioMonitor(on);
#line default
    }
}
