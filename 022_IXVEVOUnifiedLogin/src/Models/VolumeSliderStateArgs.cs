/*
 * Event arguments for a volume slider; the value is set once in the constructor, and no range
 * check is done here.
 */
namespace IXVEVO.UnifiedLogin.Models
{
    using System;

    /// <summary>
    /// Slider Volume Percentage
    /// </summary>
    public sealed class VolumeSliderStateArgs : EventArgs
    {
        public double Volume { get; }

        public VolumeSliderStateArgs(double volume)
        {
            this.Volume = volume;
        }
    }
}
