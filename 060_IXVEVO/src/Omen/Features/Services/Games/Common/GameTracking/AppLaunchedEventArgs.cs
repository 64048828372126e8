using System;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameTracking
{
    /// <summary>
    /// Names the process that was started.
    /// </summary>
    public class AppLaunchedEventArgs : EventArgs
    {
        public int ProcessId { get; set; }
    }
}
