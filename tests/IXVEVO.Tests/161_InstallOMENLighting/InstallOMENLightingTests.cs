using System;
using Xunit;

namespace IXVEVO.Tests.InstallOMENLighting
{
    public class InstallOMENLightingTests
    {
        [Fact]
        public void InstallDriver_WithoutCmdExe_ReturnsFalse()
        {
            // Off Windows there is no cmd.exe, so starting the pnputil command fails and is caught.
            if (OperatingSystem.IsWindows())
            {
                return;
            }

            Assert.False(global::InstallOMENLighting.InstallOMENLighting.InstallOMENLightingDriver());
        }
    }
}
