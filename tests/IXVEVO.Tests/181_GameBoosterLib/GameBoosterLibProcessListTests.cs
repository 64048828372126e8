using System.Diagnostics;
using GameBoosterLib.ProcessOptimize;
using Xunit;

namespace IXVEVO.Tests.GameBoosterLib
{
    public class GameBoosterLibProcessListTests
    {
        [Fact]
        public void GameWhiteListPicksOnlyRunningProcessesNamedInIt()
        {
            var management = new ProcessManagement();
            using var self = Process.GetCurrentProcess();
            string json = "[\"" + self.ProcessName + ".exe\", \"no-such-game-process\"]";

            management.UpdateTargetList(management.GameWhiteList, (object)json);
            management.UpdateTargetList(management.GameWhiteList, (object)"not json");
            management.GameWhiteList.ReBuildProcessTable();

            Assert.Equal(2, management.GameWhiteList.List.Count);
            Assert.True(management.GameWhiteList.ProcessTable.ContainsKey(self.Id));
            Assert.All(management.GameWhiteList.ProcessTable.Values, p => Assert.Equal(self.ProcessName, p.ProcessName));
            Assert.Empty(management.ProcessBlackList.ProcessTable);
        }
    }
}
