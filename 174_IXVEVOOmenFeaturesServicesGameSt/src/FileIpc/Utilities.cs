using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using IXVEVO.Omen.Core.Model.Device.Models;

namespace IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc
{
    /// <summary>
    /// Folders and machine state shared by the file IPC server and client. Each channel is a
    /// folder under the publisher cache folder that both processes can reach.
    /// </summary>
    public static class Utilities
    {
        private const string PublisherId = "v10z8vjag6ke6";
        private const string PublisherCacheFolderName = "GameStore";

        [StructLayout(LayoutKind.Sequential)]
        private struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }

        [DllImport("user32.dll")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        public static string PublisherCacheFolder { get; set; } = GetWin32PublisherCachePath();

        public static bool EnableGameStoreUpgradeEngineFeature { get; set; }

        public static string GetWin32PublisherCachePath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Publishers", PublisherId, PublisherCacheFolderName);
        }

        public static string GetExePath()
        {
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        public static string GetChannelDirectory(string channelName)
        {
            var directory = Path.Combine(PublisherCacheFolder, channelName);
            Directory.CreateDirectory(directory);
            return directory;
        }

        public static void EmptyDirectory(string directory)
        {
            foreach (var file in Directory.GetFiles(directory))
            {
                File.Delete(file);
            }
        }

        public static string GetCorrespondingFileName(string requestFilePath)
        {
            return requestFilePath + ".response";
        }

        public static bool IsAdministrator()
        {
            using (var identity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }

        /// <summary>
        /// Seconds since the user's last keyboard or mouse input.
        /// </summary>
        public static uint GetIdleSecond()
        {
            var info = new LASTINPUTINFO { cbSize = (uint)Marshal.SizeOf<LASTINPUTINFO>() };
            if (!GetLastInputInfo(ref info))
            {
                return 0;
            }
            return ((uint)Environment.TickCount - info.dwTime) / 1000;
        }

        /// <summary>
        /// The path itself when no file is there, else the first free "name (n).ext" beside it.
        /// </summary>
        public static string NextAvailableFilename(string path)
        {
            if (!File.Exists(path))
            {
                return path;
            }
            string directory = Path.GetDirectoryName(path) ?? string.Empty;
            string name = Path.GetFileNameWithoutExtension(path);
            string extension = Path.GetExtension(path);
            for (int number = 1; ; number++)
            {
                string candidate = Path.Combine(directory, $"{name} ({number}){extension}");
                if (!File.Exists(candidate))
                {
                    return candidate;
                }
            }
        }

        /// <summary>
        /// True when the HP system-information component (Fusion) is installed.
        /// </summary>
        public static bool IsFusionInstalled()
        {
            return HpReadHWDataHelper.IsFusionInstalled();
        }
    }
}
