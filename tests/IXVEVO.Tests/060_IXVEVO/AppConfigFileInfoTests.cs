using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;
using Xunit;

namespace IXVEVO.Tests.Games
{
    public class AppConfigFileInfoTests
    {
        [Fact]
        public void PathTemplates_PlatformOverridesComeFirst()
        {
            var info = new AppConfigFileInfo(new[] { "default" }, new Dictionary<Platform, IReadOnlyList<string>> { [Platform.steam] = new[] { "s1", "s2" } });
            info.PathTemplatePlatformOverrides[Platform.steam] = "single-steam";
            info.PathTemplatePlatformOverrides[Platform.epic] = "single-epic";

            Assert.Equal(new[] { "s1", "s2" }, info.GetPathTemplatesForPlatform(Platform.steam));
            Assert.Equal(new[] { "single-epic" }, info.GetPathTemplatesForPlatform(Platform.epic));
            Assert.Equal(new[] { "default" }, info.GetPathTemplatesForPlatform(Platform.uplay));

#pragma warning disable CS0618 // the single-template form is still read from older metadata
            Assert.Equal(new[] { "old" }, new AppConfigFileInfo("old").GetPathTemplatesForPlatform(Platform.steam));
#pragma warning restore CS0618
            Assert.Throws<ArgumentException>(() => new AppConfigFileInfo(Array.Empty<string>()));
        }
    }
}
