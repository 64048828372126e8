namespace IXVEVO.Omen.OmenCommandCenterBackground.DirectCalling
{
    /// <summary>
    /// Contract for the ringtone played during a direct call; play loops until StopRingtone is
    /// called.
    /// </summary>
    public interface IRingtoneService
    {
        /// <summary>
        /// This method starts the ringtone audio loop.
        /// </summary>
        void PlayRingtone();

        /// <summary>
        /// This method stops the ringtone and cancels the audio loop.
        /// </summary>
        void StopRingtone();

        /// <summary>
        /// Sets the volume of ringtone audio.
        /// </summary>
        /// <param name="volume">Volume value</param>
        void SetVolume(float volume);
    }
}
