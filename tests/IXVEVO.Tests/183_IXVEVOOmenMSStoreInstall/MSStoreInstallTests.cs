using IXVEVO.Omen.MSStoreInstall;
using Windows.ApplicationModel.Store.Preview.InstallControl;
using Xunit;

namespace IXVEVO.Tests.MSStoreInstall
{
    public class MSStoreInstallTests
    {
        [Theory]
        [InlineData(AppInstallState.Downloading, InstallStatus.Installing)]
        [InlineData(AppInstallState.Completed, InstallStatus.Installed)]
        [InlineData(AppInstallState.PausedWiFiRequired, InstallStatus.Error)]
        [InlineData(AppInstallState.ReadyToDownload, InstallStatus.HasUpdate)]
        public void GetInstallState_MapsStoreState(AppInstallState state, InstallStatus expected)
        {
            Assert.Equal(expected, MSStorePackageManager.GetInstallState(state));
        }
    }
}
