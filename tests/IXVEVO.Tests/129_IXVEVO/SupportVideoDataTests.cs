using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using IXVEVO.Omen.Features.Services.Supports.Utility;
using IXVEVO.Omen.Features.Services.Supports.Utility.Structure;
using IXVEVO.Omen.Features.Services.Supports.Utility.Utility;
using Xunit;

namespace IXVEVO.Tests.SupportsUtility
{
    // The support-video table: unpacking the downloaded archive safely, picking the products of
    // this platform, and picking the videos in the user's language.
    [Collection("LocalAppDataFolder")]
    public class SupportVideoDataTests : IDisposable
    {
        private readonly string _temp = Path.Combine(Path.GetTempPath(), "bgsys-" + Guid.NewGuid().ToString("N"));
        private readonly string _oldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public SupportVideoDataTests()
        {
            Directory.CreateDirectory(_temp);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(_temp, "data"));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _oldDataHome);
            Directory.Delete(_temp, true);
        }

        private string Zip(params (string Name, string Content)[] entries)
        {
            var path = Path.Combine(_temp, Guid.NewGuid().ToString("N") + ".zip");
            using (var archive = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                foreach (var (name, content) in entries)
                {
                    using var writer = new StreamWriter(archive.CreateEntry(name, CompressionLevel.Optimal).Open());
                    writer.Write(content);
                }
            }
            return path;
        }

        [Fact]
        public void ExtractZipSafely_WritesOnlyASingleSafeJsonFile()
        {
            var unzip = new DownloadAndUnZipClass(null, null);
            var output = Path.Combine(_temp, "out");
            Directory.CreateDirectory(output);

            Assert.Equal(ZipExtractResult.SUCCESS, unzip.ExtractZipSafely(Zip(("table.json", "{\"a\":1}")), output));
            Assert.Equal("{\"a\":1}", File.ReadAllText(Path.Combine(output, "table.json")));

            // Zip slip: an entry pointing outside the target folder is refused.
            Assert.Equal(ZipExtractResult.UNSAFE_FILE_PATH, unzip.ExtractZipSafely(Zip(("../evil.json", "{}")), output));
            Assert.False(File.Exists(Path.Combine(_temp, "evil.json")));
            // Also a sibling folder whose name merely starts with the target folder's name.
            Directory.CreateDirectory(output + "2");
            Assert.Equal(ZipExtractResult.UNSAFE_FILE_PATH, unzip.ExtractZipSafely(Zip(("../out2/evil.json", "{}")), output));
            Assert.False(File.Exists(Path.Combine(output + "2", "evil.json")));

            Assert.Equal(ZipExtractResult.UNSUPPORT_TYPE, unzip.ExtractZipSafely(Zip(("run.exe", "MZ")), output));
            Assert.False(File.Exists(Path.Combine(output, "run.exe")));

            // Zip bomb: far more than 12 times the compressed size.
            Assert.Equal(ZipExtractResult.INVALID_COMPRESS_RATIO,
                unzip.ExtractZipSafely(Zip(("bomb.json", new string('0', 200_000))), output));
            Assert.False(File.Exists(Path.Combine(output, "bomb.json")));

            // An archive with more than one entry writes nothing.
            Assert.Equal(ZipExtractResult.NOT_RUN, unzip.ExtractZipSafely(Zip(("a.json", "{}"), ("b.json", "{}")), output));
            Assert.False(File.Exists(Path.Combine(output, "a.json")));
        }

        [Fact]
        public void GetPlatformVideoMapping_KeepsProductsMatchingTagByNameOrSystemId()
        {
            var file = Path.Combine(_temp, "table.json");
            File.WriteAllText(file,
                "{\"desktops\":[{\"Name\":\"OMEN 45L\",\"SSIDs\":[{\"ID\":\"8A3F\"}]},{\"Name\":\"OMEN 25L\",\"SSIDs\":[{\"ID\":\"8B00\"}]}]," +
                "\"laptops\":[{\"Name\":\"OMEN 16\",\"SSIDs\":[]}]}");

            var byName = VideoDataUtilityV2.GetPlatformVideoMapping(file, new List<string> { "omen 16" });
            Assert.Equal(new[] { "OMEN 16" }, byName.Select(p => p.Name));
            var bySsid = VideoDataUtilityV2.GetPlatformVideoMapping(file, new List<string> { "8B00" });
            Assert.Equal(new[] { "OMEN 25L" }, bySsid.Select(p => p.Name));
            Assert.Equal(3, VideoDataUtilityV2.GetPlatformVideoMapping(file, new List<string>()).Count);
            Assert.Empty(VideoDataUtilityV2.GetPlatformVideoMapping(file, new List<string> { "8b00" }));

            Assert.Null(VideoDataUtilityV2.GetPlatformVideoMapping(file, null));
            Assert.Null(VideoDataUtilityV2.GetPlatformVideoMapping(Path.Combine(_temp, "none.json"), new List<string>()));
        }

        private static ProductData Product(string name, params (string Cid, string Lang, string Title)[] videos)
        {
            var detail = new VideoDataCollection2();
            foreach (var (cid, lang, title) in videos)
                detail.AddDataByLanguage(new VideoData { CID = cid, Language = lang, YouTubeTitle = title });
            return new ProductData { Name = name, VideoDataDetail = detail };
        }

        [Fact]
        public void GetAllVideos_ByCultureInfo_PicksTheUsersLanguage()
        {
            var source = new List<ProductData>
            {
                Product("A", ("1", "en", "one"), ("1", "xm", "uno"), ("2", "BR", "dois"), ("3", "fr", "trois")),
                Product("B", ("1", "en", "other one"), ("4", "en", "four")),
                new ProductData { Name = "no videos" },
            };
            var manager = new DataConfigManager();

            // Spanish is stored as Latin-American "xm", Portuguese as Brazilian "br".
            Assert.Equal(new[] { "uno" }, manager.GetAllVideos_ByCultureInfo(source, new CultureInfo("es-ES")).Select(v => v.Title));
            Assert.Equal(new[] { "dois" }, manager.GetAllVideos_ByCultureInfo(source, new CultureInfo("pt-PT")).Select(v => v.Title));
            // The first culture part with videos wins; for the same video the first product wins.
            Assert.Equal(new[] { "trois" }, manager.GetAllVideos_ByCultureInfo(source, new CultureInfo("fr-CA")).Select(v => v.Title));
            var english = manager.GetAllVideos_ByCultureInfo(source, new CultureInfo("en-US"));
            Assert.Equal(new[] { ("1", "one"), ("4", "four") }, english.Select(v => (v.CID, v.Title)));
            Assert.Empty(manager.GetAllVideos_ByCultureInfo(source, new CultureInfo("de-DE")));
        }
    }
}
