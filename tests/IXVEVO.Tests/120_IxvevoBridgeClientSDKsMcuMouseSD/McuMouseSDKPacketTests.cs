using Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Common;
using Ixvevo.Bridge.Client.SDKs.McuMouseSDK.Melrodex;
using Xunit;

namespace IXVEVO.Tests.McuMouseSDK
{
    public class McuMouseSDKPacketTests
    {
        [Fact]
        public void DpiReply_IsParsed_AndWrittenBackWithTheNewIndicatorFlag()
        {
            byte[] reply = new byte[64];
            reply[4] = 0x01;
            reply[5] = 2;
            reply[6] = 0x18; reply[7] = 0x00;   // Lv1 = 24
            reply[8] = 0x2C; reply[9] = 0x01;   // Lv2 = 300
            var helper = (IMouseSDKHelper)VendorFactory.GetMouseHelper(
                MouseSupportConsts.AccessaryMelrodex_Pid, MouseSupportConsts.AccessaryMelrodex_Vid, "");
            Assert.IsType<MelrodexMouseHelper>(helper);

            DPILevelDetail detail = helper.GetDpiLevelInfo(reply);
            Assert.True(detail.DpiIndicatorEnable);
            Assert.Equal(24, detail.Lv1__Value);
            Assert.Equal(300, detail.Lv2__Value);

            byte[] packet = helper.SetDPIIndicator(false).IoCommand.GetBytes();
            Assert.Equal(new byte[] { 0x01, 0x03, 0x1A, 0x00, 0x00, 2, 0x18, 0x00, 0x2C, 0x01 }, packet[..10]);
        }

        [Fact]
        public void ShortDeviceInfoReply_GivesDefaultInfo()
        {
            DeviceInfo info = new MelrodexMouseHelper().GetDeviceInfo(new byte[8]);
            Assert.Equal(0, info._dPILv);
            byte[] packet = new MelrodexMouseHelper().SetDeviceInfo(new DeviceInfo { _reportRateLv = 3, _dPILv = 5, _liftCutOffLv = 1 }).IoCommand.GetBytes();
            Assert.Equal(new byte[] { 0x01, 0x01, 0x04, 0x00, 0x01, 3, 5, 1 }, packet[..8]);
        }
    }
}
