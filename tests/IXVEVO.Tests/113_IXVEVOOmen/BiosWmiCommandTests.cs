using IXVEVO.Omen.Core.Common;
using Xunit;

namespace IXVEVO.Tests.CoreCommon
{
    public class BiosWmiCommandTests
    {
        /// <summary>
        /// No kernel driver here, so the command goes to WMIHelper, whose RPC endpoint does not
        /// answer; the client then hands back its fallback reply instead of throwing.
        /// </summary>
        [Fact]
        public void UnreachableServiceGivesTheFallbackReply()
        {
            var reply = OmenHsaClient.ExecuteBiosWmiCommand(131081, 2, 1, new byte[1], 128);

            Assert.Equal(255, (int)reply["returnCode"]);
            Assert.Equal(new byte[128], reply["returnData"].ToObject<byte[]>());
        }
    }
}
