using log4net;
using System;
using System.Diagnostics;

namespace OMENOverlay.Utilities
{
    /// <summary>
    /// Starts the desktop app (OMEN Gaming Hub) from the overlay through its protocol.
    /// </summary>
    public static class Launcher
    {
        private const string OGH_PROTOCOL = "omencommandcenter://";

        public static void LaunchOGHUwp(ILog log)
        {
            try
            {
                log.Info("LaunchOGHUwp: " + OGH_PROTOCOL);
                Process.Start(new ProcessStartInfo(OGH_PROTOCOL) { UseShellExecute = true });
            }
            catch (Exception e)
            {
                log.Error("LaunchOGHUwp failed: " + e.Message);
            }
        }
    }
}
