namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    public enum AnimationEffect
    {
        RandomColor,
        Fade,
        ScreenGlow,
        ColorCycle,
        Breathing,
        /// <summary>
        /// None is last here, at 5, not 0. A default value therefore means RandomColor.
        /// </summary>
        None,
        Static,
        Random,
        Blink,
        BlinkFast,
        Pulse,
        Colorful = 11,
        Off,
        // Effects named by the monitor lighting module (003).
        Ripple,
        Wave,
        WaveColor,
        Cascade,
        SimpleReflection,
        // Effect named by the MegaDrive background (081).
        Reactive,
    }
}
