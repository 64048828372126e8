/*
 * Holds two static maps from a relative plugin DLL path to the background feature name that needs
 * it. OverlayHelper.CreateAdditionalMigrateIni copies _additionalPlugin_Store as its starting set
 * of plugins.
 */
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Model.Device.Models
{
    public static class FileList
    {
        public static Dictionary<string, string> _additionalPlugin_Store =
            new Dictionary<string, string>()
            {
                 { @".\Overlay\Plugins\PerformanceControlPlugin\PerformanceControlPlugin.dll", "IXVEVO.Omen.Background.PerformanceControl" }
            };

        public static Dictionary<string, string> _additionalPlugin_PkgFlight =
            new Dictionary<string, string>()
            {
                { @".\Overlay\Plugins\PerformanceControlPlugin\PerformanceControlPlugin.dll", "IXVEVO.Omen.Background.PerformanceControl" }
            };

    }
}
