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
    }
}
