using System;
using System.Collections.Generic;
using System.IO;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using Xunit;

namespace IXVEVO.Tests.GalleryCommon
{
    [Collection("LocalAppDataFolder")]
    public class GalleryUploadsRepositoryTests
    {
        [Fact]
        public void KeepsTheUploadsItIsGivenUntilOneIsDeleted()
        {
            string folder = Path.Combine(Path.GetTempPath(), "prep3-gallery-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string previous = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            // Debug mode gives the store key a fixed machine id instead of the Windows one.
            var commonStore = new IXVEVO.UnifiedLogin.Utilities.CommonStore();
            bool wasDebug = commonStore.IsDebug;
            commonStore.IsDebug = true;
            try
            {
                var repository = new WallpaperUploadsLiteRepository(true);
                var uploads = new List<WallpaperUploads>
                {
                    new WallpaperUploads { ID = "w1", Title = "Sunset", UserId = "u1", CreatedAt = 100 },
                    new WallpaperUploads { ID = "w2", Title = "Forest", UserId = "u1", CreatedAt = 200 }
                };

                Assert.Equal(2, repository.AddWallpaperUploads(uploads));
                Assert.Equal("Forest", repository.GetUserWallpaperByid("w2").Title);

                Assert.Equal(0, repository.GetUploadStatus("w1"));
                Assert.Equal(-1, repository.GetUploadStatus("missing"));

                Assert.True(repository.DeleteWallpaperById("w1"));
                Assert.Null(repository.GetUserWallpaperByid("w1"));
                Assert.NotNull(repository.GetUserWallpaperByid("w2"));
                Assert.True(Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Length > 0);
            }
            finally
            {
                commonStore.IsDebug = wasDebug;
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", previous);
                try { Directory.Delete(folder, true); } catch (IOException) { }
            }
        }
    }
}
