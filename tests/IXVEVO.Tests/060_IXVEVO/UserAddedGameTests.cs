using System.Diagnostics;
using System.Reflection;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using Xunit;

namespace IXVEVO.Tests.Games
{
    public class UserAddedGameTests
    {
        // Answers the settings and store reads the collector makes with a fixed GUID.
        public class Settings : DispatchProxy
        {
            protected override object Invoke(MethodInfo method, object[] args) => method.Name == "GetStringValue" ? "guid" : null;
        }

        [Fact]
        public void ExeAddedWithBrowse_IsSeenRunningByItsPath()
        {
            var collector = new LocalGameCollector(
                DispatchProxy.Create<IOmenCommandCenterSettingsProvider, Settings>(),
                DispatchProxy.Create<IOCCCommonStore, Settings>());

            // The running test host stands in for the exe the user browsed to.
            App app = collector.GetAppFromPath(Process.GetCurrentProcess().MainModule.FileName);

            Assert.True(new GameLauncher(null, null).IsProcessRunning(app));
        }
    }
}
