using System;
using System.IO;
using System.Linq;
using SystemCleanerLib.CommonUtilities;
using SystemCleanerLib.JunkFiles;
using Xunit;

namespace IXVEVO.Tests.SystemCleanerLib
{
    public class SystemCleanerLibScanTests
    {
        [Fact]
        public void SteamScanFindsAndSizesFilesInItsDownloadCache()
        {
            string root = Path.Combine(Path.GetTempPath(), "steam-scan-" + Guid.NewGuid().ToString("N"));
            string appcache = Path.Combine(root, "appcache");
            Directory.CreateDirectory(Path.Combine(appcache, "sub"));
            File.WriteAllBytes(Path.Combine(appcache, "a.bin"), new byte[1000]);
            File.WriteAllBytes(Path.Combine(appcache, "sub", "b.bin"), new byte[2048]);
            File.WriteAllBytes(Path.Combine(root, "keep.bin"), new byte[500]);
            try
            {
                var steam = new Steam();
                steam.Info.IsInstall = true;
                steam.Info.InstallLocation = root;

                var folders = steam.ReloadCacheFolders();
                SizeObject size = steam.GetCacheDataSize();

                Assert.Equal(new[] { appcache }, folders.Keys.ToArray());
                Assert.Equal(CacheType.DOWNLOAD_CACHE.ToString(), folders[appcache]);
                Assert.Equal(2, steam.CleanFiles.Count);
                Assert.DoesNotContain(steam.CleanFiles, f => f.FileFullName.EndsWith("keep.bin"));
                Assert.Equal(3048, size.ActualSize);
                Assert.Equal("2.98 KB", size.ShowString);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
