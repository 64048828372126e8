using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using IXVEVO.Omen.Core.Model.AppIndexer;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using Xunit;

namespace IXVEVO.Tests.AppIndexer
{
    public class AppIndexerTests
    {
        private sealed class FixedIndexer : IGamesIndexer<AppInfo>
        {
            public List<AppInfo> Games = new List<AppInfo>();
            public string InstallPath => string.Empty;
            public IList<AppInfo> GetInstalledGames() => Games;
            public bool IsPlatformInstalled() => true;
        }

        [Fact]
        public void AppsIndexer_KeepsStorefrontGameWithoutInstallLocation()
        {
            var indexer = new FixedIndexer();
            indexer.Games.Add(new AppInfo { Id = "1", FriendlyName = "Listed Game", ExecutablePath = @"C:\Games\Listed\game.exe", InstallationPath = @"C:\Games\Listed", Source = Platform.steam });
            indexer.Games.Add(new AppInfo { Id = "2", FriendlyName = "No Location Game", ExecutablePath = @"C:\Games\Other\other.exe", Source = Platform.steam });

            var apps = new AppsIndexer(new[] { indexer }).GetAppsList().GetAwaiter().GetResult();

            Assert.Equal(new[] { "Listed Game", "No Location Game" }, apps.Select(a => a.FriendlyName).ToArray());
        }

        // A shortcut file: the 76-byte header with its link flags, then the given sections.
        private static string WriteLnk(uint flags, params byte[][] sections)
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".lnk");
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                var header = new byte[76];
                BitConverter.GetBytes(76u).CopyTo(header, 0);
                BitConverter.GetBytes(flags).CopyTo(header, 20);
                writer.Write(header);
                foreach (var section in sections)
                {
                    writer.Write(section);
                }
                // Terminal block of the extra data.
                writer.Write(0u);
            }
            return path;
        }

        // Environment variable extra data block: size, signature, 260-byte ANSI and 520-byte Unicode target.
        private static byte[] EnvironmentBlock(string target)
        {
            var block = new byte[788];
            BitConverter.GetBytes(788u).CopyTo(block, 0);
            BitConverter.GetBytes(0xA0000001u).CopyTo(block, 4);
            Encoding.ASCII.GetBytes(target).CopyTo(block, 8);
            Encoding.Unicode.GetBytes(target).CopyTo(block, 268);
            return block;
        }

        [Fact]
        public void Win32LnkParser_TargetFromEnvironmentBlockHasNoTrailingZeros()
        {
            var file = WriteLnk(0u, EnvironmentBlock(@"C:\Games\Game\game.exe"));
            try
            {
                Assert.Equal(@"C:\Games\Game\game.exe", new Win32LnkParser().GetTargetPath(file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void Win32LnkParser_NetworkOnlyLinkInfoKeepsArgumentsAndIcon()
        {
            // LinkInfo holding only a network location: its local base path offset is zero.
            var linkInfo = new byte[36];
            BitConverter.GetBytes(36u).CopyTo(linkInfo, 0);   // LinkInfoSize
            BitConverter.GetBytes(28u).CopyTo(linkInfo, 4);   // LinkInfoHeaderSize
            BitConverter.GetBytes(2u).CopyTo(linkInfo, 8);    // CommonNetworkRelativeLinkAndPathSuffix
            BitConverter.GetBytes(28u).CopyTo(linkInfo, 20);  // CommonNetworkRelativeLinkOffset
            var strings = new List<byte>();
            foreach (var text in new[] { "-fullscreen", @"C:\Games\Game\game.ico" })
            {
                strings.AddRange(BitConverter.GetBytes((ushort)text.Length));
                strings.AddRange(Encoding.Unicode.GetBytes(text));
            }
            // HasLinkInfo | HasArguments | HasIconLocation | IsUnicode
            var file = WriteLnk(0x2u | 0x20u | 0x40u | 0x80u, linkInfo, strings.ToArray());
            try
            {
                var parser = new Win32LnkParser(file);

                Assert.Equal("-fullscreen", parser.Arguments);
                Assert.Equal(@"C:\Games\Game\game.ico", parser.IconPath);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
