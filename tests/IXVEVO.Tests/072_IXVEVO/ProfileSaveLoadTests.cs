using System;
using System.Collections.Generic;
using System.IO;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using Xunit;

namespace IXVEVO.Tests.ProfilesCommon
{
    public class ProfileSaveLoadTests
    {
        [Fact]
        public void AProfileIsSavedAndLoaded()
        {
            string folder = Path.Combine(Path.GetTempPath(), "profiles-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var saved = new Profile("Racing", "icon.png", true, new List<string> { "game.exe" }, true) { LegacyIsPersistent = true, CreatedTime = 42 };
                string file = Path.Combine(folder, saved.Id + ".json");
                File.WriteAllText(file, saved.ToJson());

                IProfile loaded = ProfileFactory.CreateProfileFromJson(File.ReadAllText(file));

                Assert.Equal(saved, loaded);
                Assert.Equal(new List<string> { "game.exe" }, loaded.AppList);
                Assert.True(loaded.IsIconCustom);
                Assert.True(loaded.LegacyIsPersistent);
                Assert.Equal(42, loaded.CreatedTime);
                Assert.False(loaded.IsDefault);
                Assert.True(ProfileFactory.CreateProfileFromJson(new Profile { Id = Profile.DefaultProfileId, Name = "D", IconPath = "" }.ToJson()).IsDefault);
                Assert.Null(ProfileFactory.CreateProfileFromJson("{ not json"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
