using IXVEVO.Omen.FirmwareUpdateCommonLib.Models;
using Xunit;

namespace IXVEVO.Tests.FirmwareUpdateCommonLib
{
    public class DeviceInformationListTests
    {
        [Fact]
        public void UpdateDeviceErrorMsg_SetsTextsAndFailFlag_AndNoneClearsThem()
        {
            var list = new DeviceInformationList();
            var device = new DeviceInformation();

            list.UpdateDeviceErrorMsg(device, ErrorType.DownloadingTimeout);

            Assert.Equal("{0} failed to download, please try again later.", device.UpdatingErrorMsg);
            Assert.Equal("Downloading cancelled caused by timeout", device.MsgForGA);
            Assert.True(list.HasDeviceUpdatingFail);

            list.UpdateDeviceErrorMsg(device, ErrorType.InValidFwFile);

            Assert.Equal("Incorrect file type.", device.MsgForGA);

            list.UpdateDeviceErrorMsg(device, ErrorType.None);

            Assert.Equal(string.Empty, device.UpdatingErrorMsg);
            Assert.Equal(string.Empty, device.MsgForGA);
            Assert.False(list.HasDeviceUpdatingFail);
        }
    }
}
