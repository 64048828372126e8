// Stands in for IWshRuntimeLibrary.WshShell / IWshShortcut (Windows Script Host COM objects).
// CreateShortcut opens a shell link (.lnk) and reads its target path from the file itself
// (the Shell Link binary format: header, optional item id list, LinkInfo, string data).
using System;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string TargetPath { get; set; }
    }

    public class WshShell
    {
        /// <summary>Returns an IWshShortcut for the link at PathLink, loaded from the file when it exists.</summary>
        public object CreateShortcut(string PathLink)
        {
            var shortcut = new WshShortcut();
            if (File.Exists(PathLink))
            {
                shortcut.TargetPath = ShellLinkReader.ReadTargetPath(PathLink) ?? string.Empty;
            }
            return shortcut;
        }
    }

    internal class WshShortcut : IWshShortcut
    {
        public string TargetPath { get; set; } = string.Empty;
    }

    internal static class ShellLinkReader
    {
        private const uint HasLinkTargetIdList = 0x1;
        private const uint HasLinkInfo = 0x2;
        private const uint HasName = 0x4;
        private const uint HasRelativePath = 0x8;
        private const uint IsUnicode = 0x80;

        public static string ReadTargetPath(string path)
        {
            var data = File.ReadAllBytes(path);
            if (data.Length < 0x4C || BitConverter.ToUInt32(data, 0) != 0x4C)
            {
                return null;
            }
            uint flags = BitConverter.ToUInt32(data, 0x14);
            int pos = 0x4C;
            if ((flags & HasLinkTargetIdList) != 0)
            {
                pos += 2 + BitConverter.ToUInt16(data, pos);
            }
            if ((flags & HasLinkInfo) != 0)
            {
                int infoStart = pos;
                int infoSize = BitConverter.ToInt32(data, infoStart);
                int headerSize = BitConverter.ToInt32(data, infoStart + 4);
                uint infoFlags = BitConverter.ToUInt32(data, infoStart + 8);
                if ((infoFlags & 0x1) != 0)
                {
                    string basePath;
                    string suffix;
                    if (headerSize >= 0x24)
                    {
                        basePath = ReadUnicodeZ(data, infoStart + BitConverter.ToInt32(data, infoStart + 0x1C));
                        suffix = ReadUnicodeZ(data, infoStart + BitConverter.ToInt32(data, infoStart + 0x20));
                    }
                    else
                    {
                        basePath = ReadAnsiZ(data, infoStart + BitConverter.ToInt32(data, infoStart + 0x10));
                        suffix = ReadAnsiZ(data, infoStart + BitConverter.ToInt32(data, infoStart + 0x18));
                    }
                    return basePath + suffix;
                }
                pos = infoStart + infoSize;
            }
            // No local path in LinkInfo: fall back to the relative path, taken from the link's folder.
            bool unicode = (flags & IsUnicode) != 0;
            if ((flags & HasName) != 0)
            {
                pos = SkipString(data, pos, unicode);
            }
            if ((flags & HasRelativePath) != 0)
            {
                int count = BitConverter.ToUInt16(data, pos);
                var relative = unicode
                    ? Encoding.Unicode.GetString(data, pos + 2, count * 2)
                    : Encoding.Default.GetString(data, pos + 2, count);
                return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)) ?? string.Empty, relative));
            }
            return null;
        }

        private static int SkipString(byte[] data, int pos, bool unicode)
        {
            int count = BitConverter.ToUInt16(data, pos);
            return pos + 2 + (unicode ? count * 2 : count);
        }

        private static string ReadAnsiZ(byte[] data, int pos)
        {
            int end = pos;
            while (end < data.Length && data[end] != 0)
            {
                end++;
            }
            return Encoding.Default.GetString(data, pos, end - pos);
        }

        private static string ReadUnicodeZ(byte[] data, int pos)
        {
            int end = pos;
            while (end + 1 < data.Length && (data[end] != 0 || data[end + 1] != 0))
            {
                end += 2;
            }
            return Encoding.Unicode.GetString(data, pos, end - pos);
        }
    }
}
