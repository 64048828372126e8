using Ixvevo.Bridge.Client.SDKs.LauncherSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.LauncherSDK.Structs;
using Xunit;

namespace IXVEVO.Tests.LauncherSdk
{
    public class LauncherResultTests
    {
        [Fact]
        public void LauncherResult_NamesOriginAndApplicationError()
        {
            string text = LauncherResult<object>.GetFriendlyStatusMessage(LauncherServiceErrors.ApplicationNotFoundError);
            Assert.Equal("Error origin: ServiceApplication. Application Error: application not found", text);
            Assert.Equal("Error origin: Rpc", LauncherResult<object>.GetFriendlyStatusMessage(1722));
        }
    }
}
