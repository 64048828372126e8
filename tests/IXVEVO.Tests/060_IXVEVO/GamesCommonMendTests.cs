using System.Linq;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.GameList.Models;
using IXVEVO.Omen.Features.Services.Games.Common.GameTime;
using Newtonsoft.Json;
using Xunit;

namespace IXVEVO.Tests.Games
{
    public class GamesCommonMendTests
    {
        private sealed class Store : IGameAwarenessStore
        {
            public bool IsGameAwarenessEnabled { get; set; } = true;
            public long AwarenessStartTime { get; set; }
            public bool EnableLocalGameTime { get; set; } = true;
        }

        [Fact]
        public void AppIdComparer_MatchesAppsWithSameFriendlyName()
        {
            var apps = new[]
            {
                new App { ID = "one", FriendlyName = "Same Game" },
                new App { ID = "two", FriendlyName = "Same Game" }
            };

            Assert.Single(apps.Distinct(new AppIdComparer()));
        }

        [Fact]
        public void OS_DeserializesIdAndName()
        {
            var os = JsonConvert.DeserializeObject<OS>("{\"id\":3,\"name\":\"Windows\"}");

            Assert.Equal(3, os.Id);
            Assert.Equal("Windows", os.Name);
        }

        [Fact]
        public void HaveEnoughDataLocally_FalseWhenNoStartTimeStored()
        {
            var service = new GameTimeService(null, new Store { AwarenessStartTime = -1 });

            Assert.False(service.HaveEnoughDataLocally());
        }
    }
}
