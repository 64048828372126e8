using System.Collections;
using IXVEVO.Omen.Application.Foreground.App.Internal;
using Xunit;

namespace IXVEVO.Tests.Foreground
{
    public class LaunchPageArgumentsTests
    {
        [Fact]
        public void PageArgumentsOpenTheirPagesOnce_FlagsThePageReadsStaySet()
        {
            // As ProcessArguments leaves them at a start, then the arguments a later start sends over the pipe.
            var properties = new Hashtable { ["omencommandcenter:mygame"] = false, ["omencommandcenter:gamebooster"] = false, ["joinedArgs"] = "" };
            LaunchPageArguments.SetRequests(properties, new[] { "omenpromo://googleonepromo", "omencommandcenter://profilemanager/", "omencommandcenter:gamebooster", "omencommandcenter:mygame" });

            var requests = LaunchPageArguments.TakeRequests(properties);

            Assert.Equal(new[] { "omencommandcenter:mygame", "omencommandcenter:gamebooster", LaunchPageArguments.ProfileManager }, requests);
            Assert.Equal("GameLauncherControl", LaunchPageArguments.Pages[requests[0]].Feature);
            Assert.Equal("OptimizerLauncherControl", LaunchPageArguments.Pages[requests[1]].Feature);
            Assert.Equal("GameBoosterControl", LaunchPageArguments.Pages[requests[1]].SubmenuData);
            Assert.Equal(false, properties["omencommandcenter:mygame"]);
            // The booster page reads and clears its own flag when it loads.
            Assert.Equal(true, properties["omencommandcenter:gamebooster"]);
            Assert.Null(properties["omenpromo://googleonepromo"]);
            Assert.Equal(new[] { "omencommandcenter:gamebooster" }, LaunchPageArguments.TakeRequests(properties));
        }
    }
}
