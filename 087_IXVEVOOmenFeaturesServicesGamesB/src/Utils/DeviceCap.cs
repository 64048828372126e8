namespace IXVEVO.Omen.Features.Services.Games.Background.Utils
{
    /// <summary>
    /// GetDeviceCaps indexes (wingdi.h) read by MonitorHelper.
    /// </summary>
    internal enum DeviceCap
    {
        /// <summary>
        /// Vertical height of the entire desktop in pixels.
        /// </summary>
        DESKTOPVERTRES = 117,

        /// <summary>
        /// Horizontal width of the entire desktop in pixels.
        /// </summary>
        DESKTOPHORZRES = 118
    }
}
