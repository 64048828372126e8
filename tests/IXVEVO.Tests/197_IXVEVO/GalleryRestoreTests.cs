using System;
using System.Collections.Generic;
using System.IO;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using Xunit;

namespace IXVEVO.Tests.GalleryCommon
{
    // 197: a stored gallery row comes back through SetProperty with the values GetProperties wrote.
    [Collection("LocalAppDataFolder")]
    public class GalleryRestoreTests
    {
        private static void Restore(Dictionary<string, object> row, Action<string, string> setString, Action<string, long> setLong)
        {
            foreach (var column in row)
            {
                if (column.Value is string text)
                {
                    setString(column.Key, text);
                }
                else if (column.Value is long number)
                {
                    setLong(column.Key, number);
                }
            }
        }

        [Fact]
        public void ACollectionRowKeepsItsType()
        {
            var stored = new WallpaperCollection { ID = "c1", Name = "Racing", Type = "FEATURE_COLLECTION_SET" };
            var restored = new WallpaperCollection();

            Restore(stored.GetProperties(), restored.SetProperty, restored.SetProperty);

            Assert.Equal("c1", restored.ID);
            Assert.Equal("FEATURE_COLLECTION_SET", restored.Type);
        }

        [Fact]
        public void AnUploadRowKeepsItsIdAndCheckStatus()
        {
            var stored = new WallpaperUploads { ID = "u7", Title = "Sunset" };
            stored.checksStatus._avCheck.StatusAvCheck = "PASSED";
            stored.checksStatus._hashCheck.TimestampHashCheck = 1700000000;
            var restored = new WallpaperUploads();

            Restore(stored.GetProperties(), restored.SetProperty, restored.SetProperty);

            Assert.Equal("u7", restored.ID);
            Assert.Equal("PASSED", restored.checksStatus._avCheck.StatusAvCheck);
            Assert.Equal(1700000000, restored.checksStatus._hashCheck.TimestampHashCheck);
        }

        [Fact]
        public void AWallpaperRepositoryBuiltWithoutArgumentsCanBeQueried()
        {
            string folder = Path.Combine(Path.GetTempPath(), "rev63-gallery-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string previous = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            var commonStore = new IXVEVO.UnifiedLogin.Utilities.CommonStore();
            bool wasDebug = commonStore.IsDebug;
            commonStore.IsDebug = true;
            WallpapersRepository repository = null;
            try
            {
                repository = new WallpapersRepository();

                Assert.NotNull(repository.Table);
                Assert.Empty(repository.GetAllWallpapers());
            }
            finally
            {
                repository?.Dispose();
                commonStore.IsDebug = wasDebug;
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", previous);
                try { Directory.Delete(folder, true); } catch (IOException) { }
            }
        }
    }
}
