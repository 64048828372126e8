/*
 * Plays a WAV ringtone held in an unmanaged memory stream through DirectSound, looping it until
 * stopped. The class is its own IWaveProvider: the DirectSoundOut created in InitSoundPlayer pulls
 * samples through Read, which reads from WaveChannel32 and rewinds to the start while IsLooping is
 * set. StopRingtone disposes the player, so PlayRingtone builds a fresh one each time.
 */
using NAudio.Wave;
using System;
using System.IO;

namespace IXVEVO.Omen.OmenCommandCenterBackground.DirectCalling
{
    internal sealed class NAudioRingtoneService : IWaveProvider, IDisposable, IRingtoneService
    {
        public NAudioRingtoneService(UnmanagedMemoryStream source)
        {
            WaveFileReader = new WaveFileReader(source);

            // With padding off, Read returns 0 at the end of the data, which is the signal the
            // loop in Read uses to rewind.
            WaveChannel32 = new WaveChannel32(WaveFileReader)
            {
                PadWithZeroes = false
            };

            Volume = 0.35f;
            // A player exists from construction, so Stop or Dispose can run before any
            // PlayRingtone.
            InitSoundPlayer();
        }

        public WaveFormat WaveFormat => WaveChannel32.WaveFormat;

        private bool IsLooping { get; set; }
        private float Volume { get; set; }
        private WaveFileReader WaveFileReader { get; }
        private WaveChannel32 WaveChannel32 { get; }
        private DirectSoundOut DirectSoundPlayer { get; set; }

        public void Dispose()
        {
            DisposeDirectSoundPlayer();
            WaveFileReader.Dispose();
        }

        public void PlayRingtone()
        {
            // Does nothing while already playing; otherwise a new player is created, picking up
            // the current Volume.
            if (DirectSoundPlayer.PlaybackState == PlaybackState.Stopped || DirectSoundPlayer.PlaybackState == PlaybackState.Paused)
            {
                IsLooping = true;
                InitSoundPlayer();
                DirectSoundPlayer.Play();
            }
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            int bytesRead = 0;

            while (bytesRead < count)
            {
                var thisRead = WaveChannel32.Read(buffer, offset + bytesRead, count - bytesRead);

                if (thisRead == 0)
                {
                    // A zero read at position 0 means an empty source, so stopping here keeps the
                    // loop from spinning forever; it also stops once looping has been turned off.
                    if (WaveChannel32.Position == 0 || !IsLooping)
                    {
                        break;
                    }

                    WaveChannel32.Position = 0;
                }

                bytesRead += thisRead;
            }

            return bytesRead;
        }

        public void SetVolume(float volume)
        {
            if (volume > 1F || volume < 0F)
            {
                throw new ArgumentException($"{nameof(NAudioRingtoneService)}: " +
                    $"{nameof(SetVolume)} - volume must be within range 0.0 and 1.0");
            }

            // The value is only stored; it reaches WaveChannel32 on the next InitSoundPlayer,
            // which happens on the next PlayRingtone.
            Volume = volume;
        }

        public void StopRingtone()
        {
            IsLooping = false;
            DisposeDirectSoundPlayer();
        }

        private void DisposeDirectSoundPlayer()
        {
            DirectSoundPlayer.Stop();
            DirectSoundPlayer.Dispose();
        }

        private void InitSoundPlayer()
        {
            DirectSoundPlayer = new DirectSoundOut();
            WaveChannel32.Volume = Volume;
            DirectSoundPlayer.Init(this);
        }
    }
}
