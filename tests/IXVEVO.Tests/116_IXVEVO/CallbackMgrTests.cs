using System;
using IXVEVO.Omen.Features.Services.GameStore.Common.Utility;
using IXVEVO.Omen.Features.Services.GameStore.TencentSdkAgent;
using Xunit;

namespace IXVEVO.Tests.TencentSdkAgent
{
    public class CallbackMgrTests
    {
        [Fact]
        public void SuccessfulUninstallClearsTheCachedInstallStatus()
        {
            var installMgr = new GameInstallMgr((message, pkg) => { });
            var callbacks = new CallbackMgr((message, pkg) => { }, (message, pkg) => { });
            // Its finalizer releases the native SDK, which is not here.
            GC.SuppressFinalize(callbacks);
            callbacks.SetMgrs(null, installMgr);
            installMgr.UpdateAppInstallStatus(new AppInstallStatusInfo { pkgName = "com.game", installStatus = MobileAppInstallQueryStatus.Success });

            callbacks.InstallCallback((int)AndroidEngineEventId.ANDROID_APP_UNINSTALL_EVENT_ID, "{\"state\":0,\"code\":0,\"package_name\":\"com.game\"}", 0);

            Assert.Empty(installMgr.QueryAppDownloadInstallStatus());
        }
    }
}
