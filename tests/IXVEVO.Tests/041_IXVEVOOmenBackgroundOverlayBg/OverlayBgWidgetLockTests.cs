using System;
using System.IO;
using IXVEVO.Omen.Background.OverlayBg;
using Xunit;

namespace IXVEVO.Tests.OverlayBg
{
    // Whether the overlay plug-in treats the widgets as locked follows the WidgetState.json the
    // overlay writes: any widget with Locked=true locks them.
    [Collection("LocalAppDataFolder")]
    public class OverlayBgWidgetLockTests : IDisposable
    {
        private readonly string _dataHome = Path.Combine(Path.GetTempPath(), "bg2-" + Guid.NewGuid().ToString("N"));
        private readonly string _oldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public OverlayBgWidgetLockTests()
        {
            Directory.CreateDirectory(_dataHome);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _dataHome);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _oldDataHome);
            Directory.Delete(_dataHome, true);
        }

        private static void WriteState(string json)
        {
            var path = new FileHandler()._WidgetStatePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, json);
        }

        [Fact]
        public void IsWidgetLocked_FollowsLockedFlagInStateFile()
        {
            var entry = new Entry();
            Assert.False(entry.IsWidgetLocked());

            WriteState("[{\"ID\":\"cpu\",\"Locked\":false},{\"ID\":\"fps\",\"Locked\":true}]");
            Assert.True(entry.IsWidgetLocked());

            WriteState("[{\"ID\":\"cpu\",\"Locked\":false}]");
            Assert.False(entry.IsWidgetLocked());
        }
    }
}
