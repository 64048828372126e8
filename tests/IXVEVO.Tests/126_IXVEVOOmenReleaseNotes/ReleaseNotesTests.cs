using IXVEVO.Omen.ReleaseNotes.Constants;
using IXVEVO.Omen.ReleaseNotes.Enums;
using IXVEVO.Omen.ReleaseNotes.Utilities;
using Xunit;

namespace IXVEVO.Tests.ReleaseNotes
{
    public class ReleaseNotesTests
    {
        private sealed class FakeRegistry : IRegistryHandler
        {
            public string LastSeen;
            public bool OptIn;
            public string GetLastSeenVersionForApp() => LastSeen;
            public bool SetLastSeenVersionForApp(string newVersion) { LastSeen = newVersion; return true; }
            public bool GetDialogOptIn() => OptIn;
            public bool SetDialogOptIn(int value) { OptIn = value != 0; return true; }
        }

        private static (Omen.ReleaseNotes.ReleaseNotes, FakeRegistry) Make(string lastSeen)
        {
            var registry = new FakeRegistry { LastSeen = lastSeen };
            var notes = new Omen.ReleaseNotes.ReleaseNotes(ReleaseNotesEnvironment.Production, "OGH") { RegistryHandler = registry };
            return (notes, registry);
        }

        [Fact]
        public void FirstRun_OnlyRecordsVersion()
        {
            var (notes, registry) = Make(null);
            Assert.Equal(ReleaseNoteActions.DoNothing, notes.ShowReleaseNotesIfNeeded("1.2.9", "Test"));
            Assert.Equal("1.2.9", registry.LastSeen);
        }

        [Fact]
        public void Versions_CompareAsNumbers()
        {
            var (notes, registry) = Make("1.2.9");
            Assert.Equal(ReleaseNoteActions.ShowNotification, notes.ShowReleaseNotesIfNeeded("1.2.10", "Test"));
            Assert.Equal("1.2.10", registry.LastSeen);
            Assert.Equal(ReleaseNoteActions.DoNothing, notes.ShowReleaseNotesIfNeeded("1.2.9", "Test"));
            Assert.Equal("1.2.10", registry.LastSeen);
        }
    }
}
