using System.Reflection;
using Xunit;

namespace IXVEVO.Tests.KeyboardRemapLauncher
{
    // OMENKeyboardRemapLauncher: only -init, -update and -deinit are installer commands; any other
    // command line is a normal launch.
    public class KeyboardRemapLauncherCommandTests
    {
        [Theory]
        [InlineData("")]
        [InlineData("-adminInstall")]
        public void NoOrUnknownArgumentIsANormalLaunch(string commandLine)
        {
            string[] args = commandLine.Length == 0 ? new string[0] : commandLine.Split('|');
            var method = typeof(IXVEVO.Omen.KeyboardRemap.Program).GetMethod("ProcessCommands", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.NotNull(method);
            Assert.False((bool)method.Invoke(null, new object[] { args }));
        }
    }
}
