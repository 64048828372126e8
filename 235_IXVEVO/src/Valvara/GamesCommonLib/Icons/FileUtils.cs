using System;
using System.IO;
using System.Linq;

namespace IXVEVO.Omen.GamesCommonLib.Icons
{
    /// <summary>
    /// File copy with the overwrite rules the icon cache uses.
    /// </summary>
    internal static class FileUtils
    {
        [Flags]
        internal enum CopyFileFlags
        {
            /// <summary>The target is replaced, also when the source is encrypted and the target cannot be.</summary>
            AllowDecryptedDestination = 0x1,

            /// <summary>An existing target is replaced only when its bytes differ from the source.</summary>
            OverwriteIfContentDiff = 0x2
        }

        internal static void XCopy(string source, string destination, CopyFileFlags flags)
        {
            if (flags.HasFlag(CopyFileFlags.OverwriteIfContentDiff) && File.Exists(destination)
                && File.ReadAllBytes(source).SequenceEqual(File.ReadAllBytes(destination)))
            {
                return;
            }

            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(destination)));
            File.Copy(source, destination, true);
        }
    }
}
