using IXVEVO.Omen.Features.Services.Games.Module.Models;

namespace IXVEVO.Omen.Features.Services.Games.Module.Services
{
    /// <summary>
    /// PlatformId must be set before the status or download calls can act on a given game.
    /// </summary>
    public interface IPlatformInstallerService
    {
        public string PlatformId { get; set; }

        public GameInstallStatus GetGameInstallStatus();

        public void StartOrResumeGameDownload();

        /// <summary>
        /// Using steam game launch URI to check if the game is in "Ready to play" state from steam library.
        /// </summary>
        public void HandleGameMightBeInstalled();

        /// <summary>
        /// Starts timer and stopwatch to count number of attempts and elasped time for game installation process.
        /// </summary>
        public void StartTimerAndStopwatch();

        /// <summary>
        /// Stops timer and stopwatch.
        /// </summary>
        public void StopTimerAndStopwatch();
    }
}
