using Ixvevo.Bridge.Client.SDKs.SmbiosSDK.JsonObjects;
using Newtonsoft.Json;
using Xunit;

namespace IXVEVO.Tests.SmbiosSDK
{
    public class SmbiosJsonTests
    {
        [Fact]
        public void Type10ReplyFillsTheDeviceType()
        {
            var type10 = JsonConvert.DeserializeObject<SmbiosType10>("{\"deviceType\":3,\"descriptionString\":\"Onboard LAN\"}");

            Assert.Equal(3, type10.ProcessorType);
        }
    }
}
