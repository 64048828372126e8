namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    /// <summary>
    /// Ties a device (HMD, monitor, ...) with it's Windows Device Path.
    /// </summary>
    internal class MonitorTargetDevice
    {
        /// <summary>
        /// Both values are kept exactly as passed, with no checking.
        /// </summary>
        public string DeviceName { get; }
        public string DevicePath { get; }

        public MonitorTargetDevice(string name, string path)
        {
            DeviceName = name;
            DevicePath = path;
        }
    }
}
