using System;
using System.IO;
using System.Reflection;
using System.Threading;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.PipeUtility;
using Xunit;

namespace IXVEVO.Tests.OmenInstallMonitor
{
    // OmenInstallMonitor.exe: its command line (-init, -adminInstall, -update, -deinit) and the
    // pipe commands it serves, called through its own Program class.
    public class OmenInstallMonitorCommandTests
    {
        private static readonly Type ProgramType = typeof(IXVEVO.Omen.OmenInstallMonitor.Program);

        private static object Call(string name, params object[] args)
        {
            var method = ProgramType.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static);
            Assert.NotNull(method);
            return method.Invoke(null, args);
        }

        [Theory]
        [InlineData("")]
        [InlineData("-bogus")]
        public void NoOrUnknownArgumentIsNotAnInstallerCommand(string commandLine)
        {
            string[] args = commandLine.Length == 0 ? new string[0] : commandLine.Split('|');
            Assert.False((bool)Call("ProcessCommands", new object[] { args }));
        }

        private static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            return condition();
        }

        [Fact]
        public void SoftpaqFlagCommandsCreateAndDeleteTheFlagFile()
        {
            string flag = Path.Combine(Path.GetTempPath(), "oim-flag-" + Guid.NewGuid().ToString("N"));
            try
            {
                Call("ReceiveMsg", new PerseusRevMsg { FuncType = (int)OmenInstallMonitorCmd.CreateSoftpaqFlag, SendParameter = flag });
                Assert.True(WaitFor(() => File.Exists(flag)));

                Call("ReceiveMsg", new PerseusRevMsg { FuncType = (int)OmenInstallMonitorCmd.DelSoftpaqFlag, SendParameter = flag });
                Assert.True(WaitFor(() => !File.Exists(flag)));
            }
            finally
            {
                if (File.Exists(flag))
                {
                    File.Delete(flag);
                }
            }
        }
    }
}
