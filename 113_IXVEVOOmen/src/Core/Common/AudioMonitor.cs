// Audio level monitor of the audio-pulse lighting: while it has users it captures what the default
// output device plays (WASAPI loopback) and gives the low-tone (bass) and high-tone (treble) levels,
// 0-100, that the lighting plug-ins poll.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Utilities;
using NAudio.Dsp;
using NAudio.Wave;

namespace IXVEVO.Omen.Core.Common
{
    public class AudioMonitor : IDisposable
    {
        /// <summary>
        /// Bass is what lies below this frequency.
        /// </summary>
        private const float LowToneCutoffHz = 250f;

        /// <summary>
        /// Treble is what lies above this frequency.
        /// </summary>
        private const float HighToneCutoffHz = 4000f;

        /// <summary>
        /// A band's level maps its RMS from this many dB below full scale (0) up to full scale (100).
        /// </summary>
        private const double LevelRangeDb = 60;

        /// <summary>
        /// Loopback capture delivers nothing while nothing plays, so levels older than this read
        /// as silence.
        /// </summary>
        private const long LevelLifetimeMs = 500;

        private static readonly object _lock = new object();
        private static AudioMonitor _instance;
        private readonly HashSet<string> _users = new HashSet<string>();
        private WasapiLoopbackCapture _capture;
        private BiQuadFilter _lowPass;
        private BiQuadFilter _highPass;
        private int _filterSampleRate;
        private int _lowValue;
        private int _highValue;
        private long _levelTime;

        public int LowValue
        {
            get { lock (_lock) { return IsLevelCurrent ? _lowValue : 0; } }
        }

        public int HighValue
        {
            get { lock (_lock) { return IsLevelCurrent ? _highValue : 0; } }
        }

        public bool IsMonitoring
        {
            get { lock (_lock) { return _users.Count > 0; } }
        }

        private bool IsLevelCurrent => Environment.TickCount64 - _levelTime <= LevelLifetimeMs;

        public static AudioMonitor Instance()
        {
            lock (_lock)
            {
                return _instance ?? (_instance = new AudioMonitor());
            }
        }

        /// <summary>
        /// Each caller (its source file path, which the compiler fills in when the caller gives none)
        /// switches monitoring on or off; capture runs while at least one caller has it on.
        /// </summary>
        public void SetAudioMonitor(bool audioMonitorflag, [CallerFilePath] string filePath = "")
        {
            WasapiLoopbackCapture stopped = null;
            lock (_lock)
            {
                if (audioMonitorflag)
                {
                    _users.Add(filePath ?? string.Empty);
                    if (_capture == null)
                    {
                        StartCapture();
                    }
                }
                else
                {
                    _users.Remove(filePath ?? string.Empty);
                }
                if (_users.Count == 0)
                {
                    stopped = ResetLevels();
                }
            }
            stopped?.Dispose();
        }

        /// <summary>
        /// Measures one block of interleaved samples (full scale is 1.0) and makes its levels the
        /// current ones: the channels are mixed to one, a low-pass and a high-pass filter split off
        /// the two bands, and each band's RMS gives its level.
        /// </summary>
        public void ProcessSamples(float[] samples, int count, int channels, int sampleRate)
        {
            int frames = count / channels;
            if (frames == 0)
            {
                return;
            }

            lock (_lock)
            {
                if (_filterSampleRate != sampleRate)
                {
                    _lowPass = BiQuadFilter.LowPassFilter(sampleRate, LowToneCutoffHz, 1);
                    _highPass = BiQuadFilter.HighPassFilter(sampleRate, HighToneCutoffHz, 1);
                    _filterSampleRate = sampleRate;
                }

                double lowSum = 0;
                double highSum = 0;
                for (int frame = 0; frame < frames; frame++)
                {
                    float mono = 0;
                    for (int channel = 0; channel < channels; channel++)
                    {
                        mono += samples[frame * channels + channel];
                    }
                    mono /= channels;

                    float low = _lowPass.Transform(mono);
                    float high = _highPass.Transform(mono);
                    lowSum += low * low;
                    highSum += high * high;
                }

                _lowValue = ToLevel(lowSum / frames);
                _highValue = ToLevel(highSum / frames);
                _levelTime = Environment.TickCount64;
            }
        }

        private static int ToLevel(double meanSquare)
        {
            if (meanSquare <= 0)
            {
                return 0;
            }

            // 10 * log10 of the mean square is the RMS in dB below full scale.
            double db = 10 * Math.Log10(meanSquare);
            return (int)Math.Round(Math.Clamp((db + LevelRangeDb) * 100 / LevelRangeDb, 0, 100));
        }

        private void StartCapture()
        {
            try
            {
                _capture = new WasapiLoopbackCapture();
                _capture.DataAvailable += OnDataAvailable;
                _capture.RecordingStopped += OnRecordingStopped;
                _capture.StartRecording();
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("AudioMonitor: loopback capture did not start: " + ex);
                _capture?.Dispose();
                _capture = null;
            }
        }

        private void OnDataAvailable(object sender, WaveInEventArgs e)
        {
            var format = ((WasapiLoopbackCapture)sender).WaveFormat;
            float[] samples;
            if (format.BitsPerSample == 32)
            {
                // The shared-mode mix format: 32-bit floating point.
                samples = new float[e.BytesRecorded / 4];
                Buffer.BlockCopy(e.Buffer, 0, samples, 0, samples.Length * 4);
            }
            else if (format.BitsPerSample == 16)
            {
                samples = new float[e.BytesRecorded / 2];
                for (int i = 0; i < samples.Length; i++)
                {
                    samples[i] = BitConverter.ToInt16(e.Buffer, i * 2) / 32768f;
                }
            }
            else
            {
                return;
            }

            lock (_lock)
            {
                if (sender != _capture)
                {
                    return;
                }
            }
            ProcessSamples(samples, samples.Length, format.Channels, format.SampleRate);
        }

        /// <summary>
        /// The device stopped the capture (e.g. it was removed): the next caller that switches
        /// monitoring on starts a new capture on the current default device.
        /// </summary>
        private void OnRecordingStopped(object sender, StoppedEventArgs e)
        {
            var capture = (WasapiLoopbackCapture)sender;
            lock (_lock)
            {
                if (capture != _capture)
                {
                    return;
                }
                _capture = null;
            }
            if (e.Exception != null)
            {
                OMENEventSource.Log.Error("AudioMonitor: loopback capture stopped: " + e.Exception);
            }
            // Raised on the capture thread, which Dispose waits for.
            Task.Run(() => capture.Dispose());
        }

        /// <summary>
        /// Called under the lock; the capture it hands back is disposed after the lock is released,
        /// because disposing waits for the capture thread, which may be waiting for the lock.
        /// </summary>
        private WasapiLoopbackCapture ResetLevels()
        {
            var capture = _capture;
            _capture = null;
            _lowValue = 0;
            _highValue = 0;
            _filterSampleRate = 0;
            return capture;
        }

        public void Dispose()
        {
            WasapiLoopbackCapture stopped;
            lock (_lock)
            {
                _users.Clear();
                stopped = ResetLevels();
            }
            stopped?.Dispose();
        }
    }
}
