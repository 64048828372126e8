using Ixvevo.Bridge.Client.Exceptions;
using Ixvevo.Bridge.Client.SDKs.WMISDK.Enums;
using Ixvevo.Bridge.Client.SDKs.WMISDK.JsonObjects;
using Newtonsoft.Json.Linq;
using Xunit;

namespace IXVEVO.Tests.WmiSdk
{
    public class BiosWmiCommandRequestTests
    {
        [Fact]
        public void BiosWmiCommandRequest_ChecksSizesBeforeSending()
        {
            var ex = Assert.Throws<HsaClientException>(() => new ExecuteBiosWmiCommandRequest(0x20008, 1, 0, null, 5));
            Assert.Equal(WMIServiceErrors.ReturnDataSizeInvalidError, ex.ErrorCode);
            Assert.Throws<HsaClientException>(() => new ExecuteBiosWmiCommandRequest(0x20008, 1, 4, null, 4));

            JObject json = JObject.FromObject(new ExecuteBiosWmiCommandRequest(0x20008, 1, 4, new byte[] { 1, 0, 0, 0 }, 128));
            Assert.Equal(0x20008, (int)json["command"]);
            Assert.Equal(128, (int)json["returnDataSize"]);
        }
    }
}
