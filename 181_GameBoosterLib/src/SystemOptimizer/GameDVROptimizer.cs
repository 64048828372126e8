using IXVEVO.Omen.Core.Common.Storage;
using Microsoft.Win32;

namespace GameBoosterLib.SystemOptimizer
{
    /// <summary>
    /// Turns the Game Bar background recording off while boosted and on again on restore.
    /// </summary>
    public static class GameDVROptimizer
    {
        private const string GameDVRFullPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\GameDVR";
        private const string HistoricalCaptureEnabledKey = "HistoricalCaptureEnabled";

        private static IStorage _storage = null;

        public static IStorage Storage
        {
            get
            {
                if (_storage == null)
                    _storage = new RegistryStorage(GameDVRFullPath);
                return _storage;
            }
        }

        public static bool Boost()
        {
            return Storage.SetValue("", HistoricalCaptureEnabledKey, 0, RegistryValueKind.DWord);
        }

        public static bool Restore()
        {
            return Storage.SetValue("", HistoricalCaptureEnabledKey, 1, RegistryValueKind.DWord);
        }
    }
}
